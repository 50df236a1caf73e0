/*
 * Converts in-memory event queue items into flat EventQueueRecord rows stored through
 * ExternalRegistrationContext, and turns those rows back into LoggedEventQueueItem objects for
 * reading. ToRecord and ToLoggedItem/ToBoardEventQueueItem are a matched pair. A field that
 * ToRecord writes must be read back by the reverse mapping, or it is lost on the round trip. Board
 * contracts go through BoardResultModel in both directions. Each public method opens its own
 * short-lived context and catches every exception. It logs the exception through
 * CompositeErrorLogger and returns a fallback (nothing, null, an empty list or false) instead of
 * rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BM3Infrastructure.Extensions;
using BellaLin.Bridgemate3.Infrastructure.Models;
using BellaLin.Bridgemate3.Infrastructure.Models.EventQueue;
using BellaLin.Framework.Net5.Interfaces;
using BellaLin.Framework.Net5.Logging;
using BM3Infrastructure.Enums;
using PlayerRegistrationDataManagement.Context;
using PlayerRegistrationDataManagement.Entities;
using RecordKind = PlayerRegistrationDataManagement.Entities.EventQueueRecordKind;

namespace BellaLin.Bridgemate3.DapperGeneralSupport;

public static class ExternalRegistrationSupport
{
    private static readonly ILoggingService DebugLogger = LoggingProvider.GetLogger("DebugLogger");
    private static readonly ILoggingService ErrorLogger = LoggingProvider.GetLogger("ErrorLogger");
    private static readonly ILoggingService PerformanceLogger = LoggingProvider.GetLogger("PerformanceLogger");
    /// <summary>
    /// Built from the error and debug loggers. Every catch block in this class reports through this
    /// one instance.
    /// </summary>
    private static readonly ILoggingService CompositeErrorLogger
        = new CompositeLogger(ErrorLogger, DebugLogger);

    /// <summary>
    /// Runs the migration on a fresh context. A failure is only logged, so the caller cannot tell
    /// from this call whether the schema is up to date.
    /// </summary>
    public static void UpdateDatabase()
    {
        try
        {
            // The global:: prefix makes the name resolve from the root namespace, not from
            // something of the same name under BellaLin.
            global::MigrationHelper.Migrate(new ExternalRegistrationContext());
        }
        catch (Exception ex)
        {
            CompositeErrorLogger.Error(ex);
        }
    }

    /// <summary>
    /// A null sequence returns at once, and null entries are skipped. The same scope is passed for
    /// every item, but ToRecord stores it only on player-data and player-number records.
    /// </summary>
    public static async Task PersistEventQueueItems(string eventGuid, IEnumerable<EventQueueItem> items,
        PlayerCorrectionScope scope = PlayerCorrectionScope.Unknown)
    {
        if (items is null) return;
        try
        {
            // The sequence is enumerated inside the try, so errors raised while enumerating are
            // logged like storage errors. ToList fixes the batch before any context is opened.
            var records = items
                .Where(item => item is not null)
                .Select(item => ToRecord(eventGuid, item, scope))
                .ToList();
            // For example, items [null, null] give zero records, and the method returns without
            // creating a context.
            if (records.Count == 0) return;

            using var context = new ExternalRegistrationContext();
            // The whole batch goes to the context in one call instead of one call per item.
            await context.AddEventQueueRecords(records).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            CompositeErrorLogger.Error(ex);
        }
    }

    /// <summary>
    /// Persists a removal mark for a player record for event logging.
    /// </summary>
    /// <param name="eventGuid">The Bridgemate event identifier.</param>
    /// <param name="item">The queue item to persist.</param>
    /// <param name="scope">The scope of the player correction.</param>
    /// <returns>The logged item, or <see langword="null" /> when persistence fails.</returns>
    public static async Task<LoggedEventQueueItem?> PersistPlayerRemoval(
        string eventGuid,
        SetPlayerDataBaseEventQueueItem item,
        PlayerCorrectionScope scope)
    {
        try
        {
            // The row is built like any player record and then marked as a removal. ToLoggedItem
            // turns RemovalMark back into the removal flag on the logged item. A null item makes
            // ToRecord throw on item.SessionGuid, which is caught and yields null.
            var record = ToRecord(eventGuid, item, scope);
            record.Kind = RecordKind.RemovalMark;

            using var context = new ExternalRegistrationContext();
            await context.AddEventQueueRecords(new List<EventQueueRecord> { record }).ConfigureAwait(false);
            // The result is mapped from the record that was just handed to the context, not read
            // back from storage.
            return ToLoggedItem(record);
        }
        catch (Exception ex)
        {
            CompositeErrorLogger.Error(ex);
            return null;
        }
    }

    /// <summary>
    /// No queue item exists here, so the record is built directly and ItemType keeps its default.
    /// The MovementUpdate kind is what makes ToLoggedItem return a LoggedMovementUpdate instead of
    /// a queue item.
    /// </summary>
    public static async Task<LoggedEventQueueItem?> PersistMovementUpdate(
        string eventGuid, string? sessionGuid, string sectionLetters, int fromRound)
    {
        try
        {
            var record = new EventQueueRecord
            {
                EventGuid = eventGuid ?? string.Empty,
                SessionGuid = sessionGuid ?? string.Empty,
                Kind = RecordKind.MovementUpdate,
                Source = B3I_Source.Software,
                TimeStamp = DateTime.Now,
                SectionLetters = sectionLetters ?? string.Empty,
                RoundNumber = fromRound
            };
            using var context = new ExternalRegistrationContext();
            await context.AddEventQueueRecords(new List<EventQueueRecord> { record }).ConfigureAwait(false);
            return ToLoggedItem(record);
        }
        catch (Exception ex)
        {
            CompositeErrorLogger.Error(ex);
            return null;
        }
    }

    /// <summary>
    /// Asks only for the two player item types and passes false for movement updates.
    /// </summary>
    public static Task<List<LoggedEventQueueItem>> GetPlayerLog(string eventGuid)
        => GetLoggedItems(eventGuid, includeMovementUpdates: false,
            EventQueueItemType.SetPlayerNumber, EventQueueItemType.SetPlayerData);

    /// <summary>
    /// On failure this returns an empty list, so callers cannot distinguish a storage error from an
    /// event with no logged items.
    /// </summary>
    private static async Task<List<LoggedEventQueueItem>> GetLoggedItems(
        string eventGuid, bool includeMovementUpdates, params EventQueueItemType[] types)
    {
        try
        {
            using var context = new ExternalRegistrationContext();
            var records = await context.GetEventQueueRecords(eventGuid, types, includeMovementUpdates)
                .ConfigureAwait(false);
            return records.Select(ToLoggedItem).ToList();
        }
        catch (Exception ex)
        {
            CompositeErrorLogger.Error(ex);
            return new List<LoggedEventQueueItem>();
        }
    }

    public static async Task<bool> ClearEventQueue(string eventGuid)
    {
        try
        {
            using var context = new ExternalRegistrationContext();
            // Returns whatever the context reports; an exception also gives false.
            return await context.ClearEventQueue(eventGuid).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            CompositeErrorLogger.Error(ex);
            return false;
        }
    }

    /// <summary>
    /// Fills the fields every item shares, replacing null strings with empty ones. A default
    /// timestamp is replaced with the current time, so rows written here never carry a default
    /// TimeStamp.
    /// </summary>
    private static EventQueueRecord ToRecord(string eventGuid, EventQueueItem item, PlayerCorrectionScope scope)
    {
        var record = new EventQueueRecord
        {
            EventGuid = eventGuid ?? string.Empty,
            SessionGuid = item.SessionGuid ?? string.Empty,
            ServerId = item.Id,
            ItemType = item.Type,
            Source = item.Source,
            TimeStamp = item.TimeStamp == default ? DateTime.Now : item.TimeStamp,
            SectionLetters = item.SectionLetters ?? string.Empty,
            TableNumber = item.TableNumber
        };

        // Only the matched subtypes add their own fields; any other item keeps just the common
        // fields set above.
        switch (item)
        {
            case SaveBoardResultEventQueueItem save:
                record.RoundNumber = save.RoundNumber;
                record.BoardNumber = save.BoardNumber;
                record.PairNS = save.PairNS;
                record.PairEW = save.PairEW;
                record.North = save.North;
                record.East = save.East;
                record.South = save.South;
                record.West = save.West;
                record.IsSwitched = save.IsSwitched;
                record.IsIntermediate = save.IsIntermediate;
                record.IsBackupScore = save.IsBackupScore;
                // The contract is split into parts by building a BoardResultModel with a zero id
                // and the NS side, then copying the parsed pieces. ToBoardEventQueueItem rebuilds
                // the contract from these same parts.
                var model = new BoardResultModel(
                    NormalizeTicks(save.TimeStamp), 0L, save.SectionLetters, save.TableNumber,
                    save.RoundNumber, save.BoardNumber, B3I_ScoringSide.NS, save.Contract, save.Source,
                    save.IsSwitched);
                record.Level = model.Level;
                record.OpponentArtificialResult = model.OpponentArtificialResult;
                record.Denomination = model.Denomination;
                record.Stake = model.Stake;
                record.Tricks = model.Tricks;
                record.DeclarerDirection = model.DeclarerDirection;
                record.LeadCardSuit = model.LeadCardSuit;
                record.LeadCardRank = model.LeadCardRank;
                break;
            case DeleteBoardResultEventQueueItem delete:
                record.RoundNumber = delete.RoundNumber;
                record.BoardNumber = delete.BoardNumber;
                // Setting Erased lets the read path treat this row as a deletion even without
                // checking ItemType.
                record.Erased = true;
                break;
            case ConnectEventQueueItem connect:
                record.BridgemateMacAddress = connect.MacAddress ?? string.Empty;
                record.BridgemateConnected = true;
                // The connect option flags are stored as two separate booleans.
                record.ForceConnectBridgemate =
                    connect.Option.HasFlag(ConnectEventQueueItem.ConnectOption.OverruleAdress);
                record.EraseReplacedBridgemateResult =
                    connect.Option.HasFlag(ConnectEventQueueItem.ConnectOption.EraseReplacedBoardContent);
                break;
            case DisconnectEventQueueItem disconnect:
                record.BridgemateMacAddress = disconnect.MacAddress ?? string.Empty;
                record.BridgemateConnected = false;
                break;
            case SetPlayerDataEventQueueItem setPlayer:
                record.RoundNumber = setPlayer.RoundNumber;
                record.Moment = setPlayer.Moment;
                record.PlayerDirection = setPlayer.Position;
                record.PlayerNumber = setPlayer.PlayerNumber ?? string.Empty;
                record.PlayerFirstName = setPlayer.FirstName ?? string.Empty;
                record.PlayerLastName = setPlayer.LastName ?? string.Empty;
                // Scope is kept only for player records; the other cases leave it at its default.
                record.Scope = scope;
                break;
            case SetPlayerNumberEventQueueItem setPlayerNumber:
                record.RoundNumber = setPlayerNumber.RoundNumber;
                record.Moment = setPlayerNumber.Moment;
                record.PlayerDirection = setPlayerNumber.Position;
                record.PlayerNumber = setPlayerNumber.PlayerNumber ?? string.Empty;
                record.Scope = scope;
                break;
            case CallTDEventQueueItem callTD:
                record.RoundNumber = callTD.RoundNumber;
                record.BridgemateConnected = callTD.Connected;
                break;
            case SwapPlayersEventQueueItem swapPlayers:
                record.RoundNumber = swapPlayers.RoundNumber;
                record.Moment = swapPlayers.Moment;
                record.ScoringSide = swapPlayers.ScoringSide;
                record.SwapPlayersInSubsequentRoundsOnly = swapPlayers.SubsequentOnly;
                break;
            case HandrecordBoardEventQueueItem handrecord:
                record.RoundNumber = handrecord.RoundNumber;
                record.BoardNumber = handrecord.BoardNumber;
                // A missing scoring group is stored as 0, and the hand record is stored as its
                // text form.
                record.ScoringGroupId = handrecord.ScoringGroupId ?? 0;
                record.Handrecord = handrecord.ToString() ?? string.Empty;
                break;
        }

        return record;
    }

    /// <summary>
    /// Falls back to CreateDate when a row has a default TimeStamp.
    /// </summary>
    private static LoggedEventQueueItem ToLoggedItem(EventQueueRecord record)
    {
        var timeStamp = record.TimeStamp == default ? record.CreateDate : record.TimeStamp;
        // Movement updates return before the ItemType switch, with no queue item, Unknown scope
        // and the removal flag false.
        if (record.Kind == RecordKind.MovementUpdate)
            return new LoggedEventQueueItem(
                null, timeStamp, PlayerCorrectionScope.Unknown,
                new LoggedMovementUpdate(record.SectionLetters, record.RoundNumber),
                false);

        // The player items are rebuilt with a fixed NS direction argument. Every other ItemType is
        // handed to ToBoardEventQueueItem, which returns a board result or a board deletion.
        EventQueueItem queueItem = record.ItemType switch
        {
            EventQueueItemType.SetPlayerNumber => new SetPlayerNumberEventQueueItem(
                record.SessionGuid, record.ServerId, record.Source, record.SectionLetters, record.TableNumber,
                B3I_Direction.NS, record.RoundNumber, record.Moment, record.PlayerNumber,
                record.PlayerDirection),
            EventQueueItemType.SetPlayerData => new SetPlayerDataEventQueueItem(
                record.SessionGuid, record.ServerId, record.Source, record.SectionLetters, record.TableNumber,
                B3I_Direction.NS, record.RoundNumber, record.Moment, record.PlayerNumber,
                record.PlayerDirection, record.PlayerFirstName, record.PlayerLastName),
            _ => ToBoardEventQueueItem(record)
        };

        // Scope comes from the row, and the last argument is true only for rows written by
        // PersistPlayerRemoval.
        return new LoggedEventQueueItem(queueItem, timeStamp, record.Scope, null,
            record.Kind == RecordKind.RemovalMark);
    }

    private static BoardEventQueueItem ToBoardEventQueueItem(EventQueueRecord record)
    {
        // Either the item type or the Erased flag alone is enough to rebuild a deletion.
        if (record.ItemType == EventQueueItemType.DeleteBoardResult || record.Erased)
            return new DeleteBoardResultEventQueueItem(record.SessionGuid, record.ServerId, record.Source,
                record.SectionLetters, record.TableNumber, B3I_Direction.NS,
                record.RoundNumber, record.BoardNumber, record.TimeStamp);

        // The reverse of the split in ToRecord: the stored contract parts are set on a model, and
        // ToContract joins them back into one contract.
        var contract = new BoardResultModel(NormalizeTicks(record.TimeStamp), 0L, record.SectionLetters,
            record.TableNumber, record.RoundNumber, record.BoardNumber, B3I_ScoringSide.NS, record.Source,
            record.IsSwitched)
        {
            Level = record.Level,
            OpponentArtificialResult = record.OpponentArtificialResult,
            Denomination = record.Denomination,
            Stake = record.Stake,
            Tricks = record.Tricks,
            DeclarerDirection = record.DeclarerDirection,
            LeadCardSuit = record.LeadCardSuit,
            LeadCardRank = record.LeadCardRank
        }.ToContract();

        return new SaveBoardResultEventQueueItem(
            record.SessionGuid, record.ServerId, record.Source, record.SectionLetters, record.TableNumber,
            B3I_Direction.NS, record.RoundNumber, record.BoardNumber, contract, record.IsSwitched,
            record.IsIntermediate, record.PairNS, record.PairEW, record.North, record.East, record.South, record.West,
            record.TimeStamp, record.IsBackupScore);
    }

    /// <summary>
    /// Zero ticks, the value of a default DateTime, are replaced with the current time's ticks. For
    /// example, default(DateTime) gives 0, so DateTime.Now.Ticks is used, while any real timestamp
    /// keeps its own ticks.
    /// </summary>
    private static long NormalizeTicks(DateTime timeStamp)
        => timeStamp.Ticks != 0L ? timeStamp.Ticks : DateTime.Now.Ticks;
}
