/*
 * Items that seat a player in one position at a table for a round. The abstract base keeps the
 * round, moment, player number and position. SetPlayerNumberEventQueueItem adds only its Type,
 * while SetPlayerDataEventQueueItem also carries a first and last name. Unlike the board items, no
 * constructor here sets TimeStamp, so it stays default(DateTime) until a caller assigns it.
 */
using BM3Infrastructure.Enums;

namespace BellaLin.Bridgemate3.Infrastructure.Models.EventQueue
{
    /// <summary>
    /// Base of the items that seat a player in one position of a round.
    /// </summary>
    public abstract class SetPlayerDataBaseEventQueueItem : EventQueueItem
    {
        /// <summary>
        /// direction is the sending device and position is the seat being filled; the example
        /// program sends from NS with position North.
        /// </summary>
        protected SetPlayerDataBaseEventQueueItem(string sessionGuid, int id, B3I_Source source, string sectionLetters,
            int tableNumber, B3I_Direction direction, int roundNumber, B3I_Moment moment, string playerNumber,
            B3I_Direction position)
            : base(sessionGuid, id, source, sectionLetters, tableNumber, direction)
        {
            RoundNumber = roundNumber;
            Moment = moment;
            PlayerNumber = playerNumber;
            Position = position;
        }

        public int RoundNumber { get; }
        public B3I_Moment Moment { get; }
        /// <summary>
        /// Kept as text, for example "1042", matching the text strID column of the example's player
        /// database.
        /// </summary>
        public string PlayerNumber { get; }
        public B3I_Direction Position { get; }
    }

    public class SetPlayerNumberEventQueueItem : SetPlayerDataBaseEventQueueItem
    {
        public SetPlayerNumberEventQueueItem(string sessionGuid, int id, B3I_Source source, string sectionLetters,
            int tableNumber, B3I_Direction direction, int roundNumber, B3I_Moment moment, string playerNumber,
            B3I_Direction position)
            : base(sessionGuid, id, source, sectionLetters, tableNumber, direction, roundNumber, moment, playerNumber, position)
        {
        }

        public override EventQueueItemType Type => EventQueueItemType.SetPlayerNumber;
    }

    public class SetPlayerDataEventQueueItem : SetPlayerDataBaseEventQueueItem
    {
        public SetPlayerDataEventQueueItem(string sessionGuid, int id, B3I_Source source, string sectionLetters,
            int tableNumber, B3I_Direction direction, int roundNumber, B3I_Moment moment, string playerNumber,
            B3I_Direction position, string firstName, string lastName)
            : base(sessionGuid, id, source, sectionLetters, tableNumber, direction, roundNumber, moment, playerNumber, position)
        {
            // The names are stored as given, with no trimming or splitting.
            FirstName = firstName;
            LastName = lastName;
        }

        public override EventQueueItemType Type => EventQueueItemType.SetPlayerData;
        public string FirstName { get; }
        public string LastName { get; }
    }
}
