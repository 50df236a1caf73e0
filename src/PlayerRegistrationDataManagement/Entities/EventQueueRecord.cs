/*
 * Defines the row of the event-queue log that ExternalRegistrationContext stores: one wide
 * EventQueueRecord holding the columns of every item kind, plus Kind to tell queue items, removal
 * marks and movement updates apart. A property left unset keeps its default: 0, false, null, or
 * string.Empty for the strings that have an initializer. The InitialEventQueue migration creates
 * the matching table, one column per property.
 */
using BellaLin.Bridgemate3.Infrastructure.Models;
using BellaLin.Bridgemate3.Infrastructure.Models.EventQueue;
using BM3Infrastructure.Enums;

namespace PlayerRegistrationDataManagement.Entities
{
    /// <summary>
    /// Stored as its number (Item 0, RemovalMark 1, MovementUpdate 2), so reordering the members
    /// would change what saved rows mean.
    /// </summary>
    public enum EventQueueRecordKind
    {
        /// <summary>An event-queue item as it came in.</summary>
        Item,
        /// <summary>A player item that marks the player's removal.</summary>
        RemovalMark,
        /// <summary>A movement update, which comes from no queue item.</summary>
        MovementUpdate
    }

    /// <summary>
    /// One row of the event-queue log: the columns of every kind of item, of which each kind fills
    /// its own.
    /// </summary>
    public class EventQueueRecord
    {
        /// <summary>
        /// Autoincremented by the database; GetEventQueueRecords orders by it to return rows in
        /// insert order.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// AddEventQueueRecords overwrites it with one DateTime.Now per batch, so all rows saved
        /// together share the same value.
        /// </summary>
        public DateTime CreateDate { get; set; }
        /// <summary>
        /// It has no initializer and its column is NOT NULL, so it must be set before saving. It is
        /// the filter for both GetEventQueueRecords and ClearEventQueue.
        /// </summary>
        public string EventGuid { get; set; }
        public string SessionGuid { get; set; }
        public EventQueueRecordKind Kind { get; set; }
        /// <summary>Null for a movement update.</summary>
        public EventQueueItemType? ItemType { get; set; }
        public int ServerId { get; set; }
        public B3I_Source Source { get; set; }
        public DateTime TimeStamp { get; set; }
        public string SectionLetters { get; set; }
        public int TableNumber { get; set; }
        public int RoundNumber { get; set; }
        public int BoardNumber { get; set; }
        public int PairNS { get; set; }
        public int PairEW { get; set; }
        public int North { get; set; }
        public int East { get; set; }
        public int South { get; set; }
        public int West { get; set; }
        public bool IsSwitched { get; set; }
        public bool IsIntermediate { get; set; }
        public bool IsBackupScore { get; set; }
        public B3I_ContractLevel Level { get; set; }
        public B3I_ContractLevel? OpponentArtificialResult { get; set; }
        public B3I_Denomination Denomination { get; set; }
        public B3I_Stake Stake { get; set; }
        public int Tricks { get; set; }
        public B3I_Direction DeclarerDirection { get; set; }
        public B3I_Suit LeadCardSuit { get; set; }
        public B3I_CardRank LeadCardRank { get; set; }
        public bool Erased { get; set; }
        public string BridgemateMacAddress { get; set; } = string.Empty;
        public bool BridgemateConnected { get; set; }
        public bool ForceConnectBridgemate { get; set; }
        public bool EraseReplacedBridgemateResult { get; set; }
        public B3I_Moment Moment { get; set; }
        public B3I_Direction PlayerDirection { get; set; }
        public string PlayerNumber { get; set; } = string.Empty;
        public string PlayerFirstName { get; set; } = string.Empty;
        public string PlayerLastName { get; set; } = string.Empty;
        public PlayerCorrectionScope Scope { get; set; }
        /// <summary>
        /// The default 0 is not a named B3I_ScoringSide value, since the named ones start at 1.
        /// </summary>
        public B3I_ScoringSide ScoringSide { get; set; }
        public bool SwapPlayersInSubsequentRoundsOnly { get; set; }
        public int ScoringGroupId { get; set; }
        public string Handrecord { get; set; } = string.Empty;
    }
}
