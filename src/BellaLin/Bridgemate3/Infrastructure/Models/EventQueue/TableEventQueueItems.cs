/*
 * Event-queue items about a table's device rather than a board result: connecting and
 * disconnecting by MAC address, a CallTD request, a player swap, and a hand record for one board.
 * Each passes the shared key to EventQueueItem, overrides Type and keeps its own values read-only.
 * None sets TimeStamp, which stays default(DateTime) until a caller assigns it.
 * HandrecordBoardEventQueueItem also renders its deal as one line of text through ToString.
 */
using BellaLin.Bridge.Net5.Domain;
using BellaLin.Bridge.Net5.Extensions;
using BellaLin.Bridgemate3.DapperGeneralSupport.Models;
using BM3Infrastructure.Enums;

namespace BellaLin.Bridgemate3.Infrastructure.Models.EventQueue
{
    public class ConnectEventQueueItem : EventQueueItem
    {
        /// <summary>
        /// Flags values combine bitwise: both options together are 3, and 0 means neither, so test
        /// them with HasFlag or &amp; rather than ==.
        /// </summary>
        [Flags]
        public enum ConnectOption
        {
            OverruleAdress = 1,
            EraseReplacedBoardContent = 2
        }

        public ConnectEventQueueItem(string sessionGuid, int id, B3I_Source source, string sectionLetters,
            int tableNumber, B3I_Direction direction, string macAddress, ConnectOption option)
            : base(sessionGuid, id, source, sectionLetters, tableNumber, direction)
        {
            MacAddress = macAddress;
            Option = option;
        }

        public override EventQueueItemType Type => EventQueueItemType.Connect;
        /// <summary>
        /// Stored as given; nothing checks its format.
        /// </summary>
        public string MacAddress { get; }
        public ConnectOption Option { get; }
    }

    public class DisconnectEventQueueItem : EventQueueItem
    {
        public DisconnectEventQueueItem(string sessionGuid, int id, B3I_Source source, string sectionLetters,
            int tableNumber, B3I_Direction direction, string macAddress)
            : base(sessionGuid, id, source, sectionLetters, tableNumber, direction)
        {
            // As with connect, the address is kept unchecked.
            MacAddress = macAddress;
        }

        public override EventQueueItemType Type => EventQueueItemType.Disconnect;
        public string MacAddress { get; }
    }

    public class CallTDEventQueueItem : EventQueueItem
    {
        public CallTDEventQueueItem(string sessionGuid, int id, B3I_Source source, string sectionLetters,
            int tableNumber, B3I_Direction direction, int roundNumber, bool connected)
            : base(sessionGuid, id, source, sectionLetters, tableNumber, direction)
        {
            RoundNumber = roundNumber;
            // Connected is only carried; nothing in this class acts on it.
            Connected = connected;
        }

        public override EventQueueItemType Type => EventQueueItemType.CallTD;
        public int RoundNumber { get; }
        public bool Connected { get; }
    }

    public class SwapPlayersEventQueueItem : EventQueueItem
    {
        public SwapPlayersEventQueueItem(string sessionGuid, int id, B3I_Source source, string sectionLetters,
            int tableNumber, B3I_Direction direction, int roundNumber, B3I_Moment moment, B3I_ScoringSide scoringSide,
            bool subsequentOnly)
            : base(sessionGuid, id, source, sectionLetters, tableNumber, direction)
        {
            RoundNumber = roundNumber;
            Moment = moment;
            ScoringSide = scoringSide;
            // All four values are only stored; nothing in this class acts on them.
            SubsequentOnly = subsequentOnly;
        }

        public override EventQueueItemType Type => EventQueueItemType.SwapPlayers;
        public int RoundNumber { get; }
        public B3I_Moment Moment { get; }
        public B3I_ScoringSide ScoringSide { get; }
        public bool SubsequentOnly { get; }
    }

    public class HandrecordBoardEventQueueItem : EventQueueItem
    {
        public HandrecordBoardEventQueueItem(string sessionGuid, int id, B3I_Source source, string sectionLetters,
            int tableNumber, B3I_Direction direction, int roundNumber, int boardNumber, int? scoringGroupId,
            BridgeHandrecord deal)
            : base(sessionGuid, id, source, sectionLetters, tableNumber, direction)
        {
            RoundNumber = roundNumber;
            BoardNumber = boardNumber;
            // Nullable, so a caller may leave it out by passing null.
            ScoringGroupId = scoringGroupId;
            Deal = deal;
        }

        public override EventQueueItemType Type => EventQueueItemType.HandrecordBoard;
        public int RoundNumber { get; }
        public int BoardNumber { get; }
        public int? ScoringGroupId { get; }
        public BridgeHandrecord Deal { get; }

        /// <summary>
        /// The deal as "N:spades.hearts.diamonds.clubs E:... S:... W:...", the cards written with
        /// HandRecord.Cards.
        /// </summary>
        public override string ToString()
        {
            // A local helper: for seat "N" and four suits, it returns "N:" followed by the four
            // suit strings joined by dots, in argument order with spades first.
            string Hand(string seat, params CardSet[] suits) =>
                seat + ":" + string.Join(".", suits.Select(suit => suit.ToSuitString(HandRecord.Cards)));
            // Seats always come in N, E, S, W order with single spaces between them; only the suit
            // strings depend on the deal.
            return string.Join(" ",
                Hand("N", Deal.NorthSpades, Deal.NorthHearts, Deal.NorthDiamonds, Deal.NorthClubs),
                Hand("E", Deal.EastSpades, Deal.EastHearts, Deal.EastDiamonds, Deal.EastClubs),
                Hand("S", Deal.SouthSpades, Deal.SouthHearts, Deal.SouthDiamonds, Deal.SouthClubs),
                Hand("W", Deal.WestSpades, Deal.WestHearts, Deal.WestDiamonds, Deal.WestClubs));
        }
    }
}
