using BM3Infrastructure.Enums;

namespace BellaLin.Bridgemate3.Infrastructure.Models.EventQueue
{
    public enum EventQueueItemType
    {
        SaveBoardResult,
        DeleteBoardResult,
        SetPlayerNumber,
        SetPlayerData,
        Connect,
        Disconnect,
        CallTD,
        SwapPlayers,
        HandrecordBoard
    }

    /// <summary>
    /// Something that happened at a table, queued for the scoring program. Each kind of item gives
    /// its own Type.
    /// </summary>
    public abstract class EventQueueItem
    {
        /// <param name="direction">The direction of the device that sent the item.</param>
        protected EventQueueItem(string sessionGuid, int id, B3I_Source source, string sectionLetters, int tableNumber,
            B3I_Direction direction)
        {
            SessionGuid = sessionGuid;
            Id = id;
            Source = source;
            SectionLetters = sectionLetters;
            TableNumber = tableNumber;
            Direction = direction;
        }

        public abstract EventQueueItemType Type { get; }
        public string SessionGuid { get; }
        public int Id { get; }
        public B3I_Source Source { get; }
        public string SectionLetters { get; }
        public int TableNumber { get; }
        public B3I_Direction Direction { get; }
        public DateTime TimeStamp { get; set; }
    }

    /// <summary>
    /// Base of the items about one board's result.
    /// </summary>
    public abstract class BoardEventQueueItem : EventQueueItem
    {
        protected BoardEventQueueItem(string sessionGuid, int id, B3I_Source source, string sectionLetters,
            int tableNumber, B3I_Direction direction, int roundNumber, int boardNumber, DateTime timeStamp)
            : base(sessionGuid, id, source, sectionLetters, tableNumber, direction)
        {
            RoundNumber = roundNumber;
            BoardNumber = boardNumber;
            TimeStamp = timeStamp;
        }

        public int RoundNumber { get; }
        public int BoardNumber { get; }
    }
}
