using BellaLin.Bridge.Net5.Domain;
using BM3Infrastructure.Enums;

namespace BellaLin.Bridgemate3
{
    /// <summary>
    /// Texts the program writes about its data.
    /// </summary>
    public static class Bridgemate3Support
    {
        /// <summary>
        /// One log line for a board result, for example
        /// "Section A, table 3, round 2, board 5, NS 1 - EW 2: 3NTx N 9, declarer North, lead Spades King".
        /// The pairs appear when given, the scoring side when it is not All.
        /// </summary>
        public static string BoardResultLogFileText(string sectionLetters, BridgeContract contract, int tableNumber,
            int roundNumber, int boardNumber, B3I_Direction declarerDirection, B3I_CardRank leadCardRank,
            B3I_Suit leadCardSuit, bool isDeleted, int? pairNS = null, int? pairEW = null,
            B3I_ScoringSide scoringSide = B3I_ScoringSide.All)
        {
            string text = $"Section {sectionLetters}, table {tableNumber}, round {roundNumber}, board {boardNumber}";
            if (pairNS.HasValue || pairEW.HasValue)
                text += $", NS {pairNS} - EW {pairEW}";
            if (scoringSide != B3I_ScoringSide.All)
                text += $", scoring side {scoringSide}";
            text += $": {contract}, declarer {declarerDirection}, lead {leadCardSuit} {leadCardRank}";
            return isDeleted ? text + ", deleted" : text;
        }
    }
}
