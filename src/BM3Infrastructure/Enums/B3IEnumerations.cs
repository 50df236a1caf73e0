namespace BM3Infrastructure.Enums
{
    /// <summary>
    /// Where an item or row came from.
    /// </summary>
    public enum B3I_Source
    {
        Software,
        Device
    }

    /// <summary>
    /// 0 means no direction, as for a result without a declarer; NS is the device at the
    /// north-south side of a table.
    /// </summary>
    public enum B3I_Direction
    {
        None = 0,
        North = 1,
        East = 2,
        South = 3,
        West = 4,
        NS = 5
    }

    public enum B3I_ScoringSide
    {
        NorthSouth = 1,
        NS = NorthSouth,
        EastWest = 2,
        All = 3
    }

    public enum B3I_Denomination
    {
        Clubs = 1,
        Diamonds = 2,
        Hearts = 3,
        Spades = 4,
        NoTrump = 5
    }

    public enum B3I_Stake
    {
        Undoubled = 0,
        Doubled = 1,
        Redoubled = 2
    }

    public enum B3I_Suit
    {
        Clubs = 1,
        Diamonds = 2,
        Hearts = 3,
        Spades = 4
    }

    public enum B3I_CardRank
    {
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7,
        Eight = 8,
        Nine = 9,
        Ten = 10,
        Jack = 11,
        Queen = 12,
        King = 13,
        Ace = 14
    }

    /// <summary>
    /// Levels 1 to 7; other values are result codes, such as 90 for a passed-out board.
    /// </summary>
    public enum B3I_ContractLevel
    {
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4,
        Five = 5,
        Six = 6,
        Seven = 7
    }

    public enum B3I_Moment
    {
        Full
    }

    public enum BridgemateType
    {
    }

    public enum WinnersType
    {
        OpenNSOpenEW
    }

    public enum GameTypes
    {
        OneSessionOnly
    }

    public enum B3I_LocationType
    {
    }

    public enum ScoringTypes
    {
    }
}
