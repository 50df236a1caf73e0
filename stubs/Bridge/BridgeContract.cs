// Stand-in for the contract type of the maker's bridge library, which cannot be had here.
namespace BellaLin.Bridge.Net5.Domain
{
    public enum BridgeDenomination { None, Clubs, Diamonds, Hearts, Spades, NoTrump }

    public enum BridgeStake { Undoubled, Doubled, Redoubled }

    public enum BridgeSeat { None, North, East, South, West }

    /// <summary>One board's contract and its outcome.</summary>
    public class BridgeContract
    {
        /// <summary>1 to 7 for a bid contract; any other value is a result code (such as a
        /// passed-out board or an artificial score).</summary>
        public int Level { get; set; }
        public BridgeDenomination Denomination { get; set; }
        public BridgeStake Stake { get; set; }
        public BridgeSeat Declarer { get; set; }
        public int Tricks { get; set; }
        /// <summary>The suit of the opening lead; None when there was none.</summary>
        public BridgeDenomination LeadSuit { get; set; }
        /// <summary>The rank of the opening lead, 2 to 14 (ace); 0 when there was none.</summary>
        public int LeadRank { get; set; }
        /// <summary>The opponents' result code where the board got an artificial score.</summary>
        public int? ArtificialResult { get; set; }

        /// <summary>Short text such as "3NTx N 9", or the result code(s) of a board that was not
        /// played to a contract.</summary>
        public override string ToString()
        {
            if (Level is < 1 or > 7)
                return ArtificialResult is null ? $"result {Level}" : $"result {Level}/{ArtificialResult}";
            string denomination = Denomination == BridgeDenomination.NoTrump ? "NT" : Denomination.ToString()[..1];
            string stake = Stake == BridgeStake.Doubled ? "x" : Stake == BridgeStake.Redoubled ? "xx" : "";
            string declarer = Declarer == BridgeSeat.None ? "-" : Declarer.ToString()[..1];
            return $"{Level}{denomination}{stake} {declarer} {Tricks}";
        }
    }
}
