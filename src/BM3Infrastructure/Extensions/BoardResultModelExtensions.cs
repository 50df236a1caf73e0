/*
 * Turns a BoardResultModel back into a BridgeContract by casting each stored enum to the
 * contract's own types, the reverse of the model's contract constructor. The casts keep the
 * numbers unchanged and check nothing, so a value with no name on one side passes through as a
 * bare number.
 */
using BellaLin.Bridge.Net5.Domain;
using BellaLin.Bridgemate3.Infrastructure.Models;

namespace BM3Infrastructure.Extensions
{
    public static class BoardResultModelExtensions
    {
        /// <summary>
        /// Builds the contract back from the parts that BoardResultModel's constructor split it into.
        /// </summary>
        public static BridgeContract ToContract(this BoardResultModel model) => new()
        {
            Level = (int)model.Level,
            ArtificialResult = (int?)model.OpponentArtificialResult,
            Denomination = (BridgeDenomination)model.Denomination,
            Stake = (BridgeStake)model.Stake,
            Tricks = model.Tricks,
            Declarer = (BridgeSeat)model.DeclarerDirection,
            LeadSuit = (BridgeDenomination)model.LeadCardSuit,
            LeadRank = (int)model.LeadCardRank
        };
    }
}
