/*
 * Event-queue items for saving or deleting one board result. Both pass the board key and time
 * stamp to BoardEventQueueItem and report their kind through Type. The save item also carries the
 * contract, the two pairs and the four players, all read-only once built; the delete item carries
 * nothing beyond the key.
 */
using BellaLin.Bridge.Net5.Domain;
using BM3Infrastructure.Enums;

namespace BellaLin.Bridgemate3.Infrastructure.Models.EventQueue
{
    public class SaveBoardResultEventQueueItem : BoardEventQueueItem
    {
        /// <summary>
        /// Players are ints here, whereas the player items hold a player number as a string.
        /// </summary>
        public SaveBoardResultEventQueueItem(string sessionGuid, int id, B3I_Source source, string sectionLetters,
            int tableNumber, B3I_Direction direction, int roundNumber, int boardNumber, BridgeContract contract,
            bool isSwitched, bool isIntermediate, int pairNS, int pairEW, int north, int east, int south, int west,
            DateTime timeStamp, bool isBackupScore)
            : base(sessionGuid, id, source, sectionLetters, tableNumber, direction, roundNumber, boardNumber, timeStamp)
        {
            Contract = contract;
            IsSwitched = isSwitched;
            IsIntermediate = isIntermediate;
            PairNS = pairNS;
            PairEW = pairEW;
            North = north;
            East = east;
            South = south;
            West = west;
            IsBackupScore = isBackupScore;
        }

        /// <summary>
        /// Fixed per class, so a queue reader can tell the items apart without type checks.
        /// </summary>
        public override EventQueueItemType Type => EventQueueItemType.SaveBoardResult;
        public BridgeContract Contract { get; }
        public bool IsSwitched { get; }
        public bool IsIntermediate { get; }
        public int PairNS { get; }
        public int PairEW { get; }
        public int North { get; }
        public int East { get; }
        public int South { get; }
        public int West { get; }
        public bool IsBackupScore { get; }
    }

    public class DeleteBoardResultEventQueueItem : BoardEventQueueItem
    {
        /// <summary>
        /// Only the board key and time identify which result goes, so no contract is needed.
        /// </summary>
        public DeleteBoardResultEventQueueItem(string sessionGuid, int id, B3I_Source source, string sectionLetters,
            int tableNumber, B3I_Direction direction, int roundNumber, int boardNumber, DateTime timeStamp)
            : base(sessionGuid, id, source, sectionLetters, tableNumber, direction, roundNumber, boardNumber, timeStamp)
        {
        }

        public override EventQueueItemType Type => EventQueueItemType.DeleteBoardResult;
    }
}
