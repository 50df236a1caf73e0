/*
 * Stores one board result keyed by section, table, round and board, with the contract held as
 * separate B3I_ enum fields instead of a BridgeContract. The first constructor sets the key, the
 * scoring side and the switch flag. The second chains to it and then splits the contract, and
 * ToContract in BoardResultModelExtensions joins the parts again. PairPlayer, Opponent, Complete
 * and IsDeleted are set by no constructor and keep their defaults (0, false) until a caller
 * assigns them.
 */
using BellaLin.Bridge.Net5.Domain;
using BM3Infrastructure.Enums;

namespace BellaLin.Bridgemate3.Infrastructure.Models
{
    /// <summary>
    /// One side's result on one board, with the contract split into its parts.
    /// </summary>
    public class BoardResultModel
    {
        /// <param name="tickId">The time of the result in DateTime ticks.</param>
        /// <param name="serverId">The result's id on the server; this model does not keep it.</param>
        /// <param name="source">Where the result came from; this model does not keep it.</param>
        public BoardResultModel(long tickId, long serverId, string sectionLetters, int tableNumber, int roundNumber,
            int boardNumber, B3I_ScoringSide scoringSide, B3I_Source source, bool isSwitched)
        {
            TickId = tickId;
            SectionLetterId = sectionLetters;
            TableNumberId = tableNumber;
            RoundId = roundNumber;
            BoardId = boardNumber;
            ScoringSide = scoringSide;
            PairSwitch = isSwitched;
        }

        public BoardResultModel(long tickId, long serverId, string sectionLetters, int tableNumber, int roundNumber,
            int boardNumber, B3I_ScoringSide scoringSide, BridgeContract contract, B3I_Source source, bool isSwitched)
            : this(tickId, serverId, sectionLetters, tableNumber, roundNumber, boardNumber, scoringSide, source, isSwitched)
        {
            // Enum casts don't validate, so a level outside 1 to 7, such as the result code 90, is
            // kept as an unnamed B3I_ContractLevel value.
            Level = (B3I_ContractLevel)contract.Level;
            // A null ArtificialResult stays null through the nullable cast.
            OpponentArtificialResult = (B3I_ContractLevel?)contract.ArtificialResult;
            Denomination = (B3I_Denomination)contract.Denomination;
            Stake = (B3I_Stake)contract.Stake;
            Tricks = contract.Tricks;
            DeclarerDirection = (B3I_Direction)contract.Declarer;
            // B3I_Suit has no member numbered 5, but the cast keeps whatever number LeadSuit
            // holds.
            LeadCardSuit = (B3I_Suit)contract.LeadSuit;
            LeadCardRank = (B3I_CardRank)contract.LeadRank;
        }

        /// <summary>
        /// The only part of the key without a setter; it is fixed at construction.
        /// </summary>
        public long TickId { get; }
        public string SectionLetterId { get; set; }
        public int TableNumberId { get; set; }
        public int RoundId { get; set; }
        public int BoardId { get; set; }
        public B3I_ScoringSide ScoringSide { get; set; }
        public int PairPlayer { get; set; }
        public int Opponent { get; set; }
        public bool PairSwitch { get; set; }
        public B3I_Direction DeclarerDirection { get; set; }
        public B3I_Denomination Denomination { get; set; }
        public B3I_ContractLevel Level { get; set; }
        public B3I_ContractLevel? OpponentArtificialResult { get; set; }
        public B3I_Stake Stake { get; set; }
        public int Tricks { get; set; }
        public B3I_Suit LeadCardSuit { get; set; }
        public B3I_CardRank LeadCardRank { get; set; }
        public sbyte Complete { get; set; }
        public bool IsDeleted { get; set; }
    }
}
