// Stand-in for the deal type of the maker's bridge library, which cannot be had here.
namespace BellaLin.Bridge.Net5.Domain
{
    /// <summary>A set of cards of one suit: one bit a rank.</summary>
    [Flags]
    public enum CardSet
    {
        None = 0,
        Two = 1 << 0,
        Three = 1 << 1,
        Four = 1 << 2,
        Five = 1 << 3,
        Six = 1 << 4,
        Seven = 1 << 5,
        Eight = 1 << 6,
        Nine = 1 << 7,
        Ten = 1 << 8,
        Jack = 1 << 9,
        Queen = 1 << 10,
        King = 1 << 11,
        Ace = 1 << 12
    }

    /// <summary>A deal: the four hands by suit, and the double-dummy tricks where computed.</summary>
    public class BridgeHandrecord
    {
        public CardSet NorthSpades { get; set; }
        public CardSet NorthHearts { get; set; }
        public CardSet NorthDiamonds { get; set; }
        public CardSet NorthClubs { get; set; }
        public CardSet EastSpades { get; set; }
        public CardSet EastHearts { get; set; }
        public CardSet EastDiamonds { get; set; }
        public CardSet EastClubs { get; set; }
        public CardSet SouthSpades { get; set; }
        public CardSet SouthHearts { get; set; }
        public CardSet SouthDiamonds { get; set; }
        public CardSet SouthClubs { get; set; }
        public CardSet WestSpades { get; set; }
        public CardSet WestHearts { get; set; }
        public CardSet WestDiamonds { get; set; }
        public CardSet WestClubs { get; set; }

        public int? OptimalTricksNorthSpades { get; set; }
        public int? OptimalTricksNorthHearts { get; set; }
        public int? OptimalTricksNorthDiamonds { get; set; }
        public int? OptimalTricksNorthClubs { get; set; }
        public int? OptimalTricksNorthNoTrump { get; set; }
        public int? OptimalTricksEastSpades { get; set; }
        public int? OptimalTricksEastHearts { get; set; }
        public int? OptimalTricksEastDiamonds { get; set; }
        public int? OptimalTricksEastClubs { get; set; }
        public int? OptimalTricksEastNoTrump { get; set; }
        public int? OptimalTricksSouthSpades { get; set; }
        public int? OptimalTricksSouthHearts { get; set; }
        public int? OptimalTricksSouthDiamonds { get; set; }
        public int? OptimalTricksSouthClubs { get; set; }
        public int? OptimalTricksSouthNoTrump { get; set; }
        public int? OptimalTricksWestSpades { get; set; }
        public int? OptimalTricksWestHearts { get; set; }
        public int? OptimalTricksWestDiamonds { get; set; }
        public int? OptimalTricksWestClubs { get; set; }
        public int? OptimalTricksWestNoTrump { get; set; }
    }
}
