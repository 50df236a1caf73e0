/*
 * Checks that event queue items are stored in the registration log database and read back per
 * event. Also checks that a database that cannot be opened gives empty or null results instead of
 * throwing. Each fact first sets the static ExternalRegistrationContext.DatabaseFilePath inside
 * the Folder given by TempFolderTest, then calls UpdateDatabase before anything is persisted or
 * read. Because that path is static, the facts in this class rely on running one after another, as
 * the class comment says.
 */
using BellaLin.Bridgemate3.DapperGeneralSupport;
using BellaLin.Bridgemate3.Infrastructure.Models;
using BellaLin.Bridgemate3.Infrastructure.Models.EventQueue;
using BM3Infrastructure.Enums;
using PlayerRegistrationDataManagement.Context;
using Xunit;

namespace Tests;

/// <summary>
/// The log's file is one static setting, so these tests run one after another in this class.
/// </summary>
public class EventQueueLogTests : TempFolderTest
{
    /// <summary>
    /// Only the player number and the two names change. All other arguments are fixed so the items
    /// can be compared easily.
    /// </summary>
    private static SetPlayerDataEventQueueItem PlayerData(string number, string first, string last) =>
        new("S1", 2, B3I_Source.Device, "A", 3, B3I_Direction.NS, 1, B3I_Moment.Full, number, B3I_Direction.East, first, last);

    [Fact]
    public async Task Log_StoresPlayerItemsRemovalsAndMovementUpdates_AndReadsBackThePlayerLog()
    {
        // The file path must be set before UpdateDatabase and before every persist or read call,
        // because all of them use this static path.
        ExternalRegistrationContext.DatabaseFilePath = Path.Combine(Folder, "log.db");
        ExternalRegistrationSupport.UpdateDatabase();

        var number = new SetPlayerNumberEventQueueItem("S1", 1, B3I_Source.Device, "A", 3, B3I_Direction.NS, 1,
            B3I_Moment.Full, "1234", B3I_Direction.North);
        var save = new SaveBoardResultEventQueueItem("S1", 3, B3I_Source.Device, "A", 3, B3I_Direction.NS, 1, 5,
            ConversionTests.ThreeNoTrumpDoubled(), false, false, 1, 2, 0, 0, 0, 0, DateTime.Now, false);
        // The E1 batch mixes a player number item, a player data item, a board result save and a
        // null, under scope SubsequentRounds. Only the two player items are expected back in the
        // player log, carrying that scope.
        await ExternalRegistrationSupport.PersistEventQueueItems("E1",
            new EventQueueItem[] { number, PlayerData("5678", "Ann", "Lee"), save, null }, PlayerCorrectionScope.SubsequentRounds);
        // A second event, E2, is stored so the test can check that reads and clears are limited to
        // one event.
        await ExternalRegistrationSupport.PersistEventQueueItems("E2", new[] { PlayerData("999", "Other", "Event") });
        var removal = await ExternalRegistrationSupport.PersistPlayerRemoval("E1", PlayerData("5678", "Ann", "Lee"), PlayerCorrectionScope.AllRounds);
        // A movement update is logged with its own LoggedMovementUpdate value and no queue item.
        // It is not expected in the player log.
        var movement = await ExternalRegistrationSupport.PersistMovementUpdate("E1", null, "A", 4);

        Assert.True(removal.IsRemoval);
        Assert.Equal(new LoggedMovementUpdate("A", 4), movement.MovementUpdate);
        Assert.Null(movement.Item);

        var log = await ExternalRegistrationSupport.GetPlayerLog("E1");
        // E1's player log is expected to hold three entries in order: the number item, the data
        // item, then the removal.
        Assert.Equal(3, log.Count);
        var first = Assert.IsType<SetPlayerNumberEventQueueItem>(log[0].Item);
        Assert.Equal(("1234", B3I_Direction.North, "A", 3), (first.PlayerNumber, first.Position, first.SectionLetters, first.TableNumber));
        Assert.Equal(PlayerCorrectionScope.SubsequentRounds, log[0].Scope);
        var second = Assert.IsType<SetPlayerDataEventQueueItem>(log[1].Item);
        Assert.Equal(("5678", "Ann", "Lee"), (second.PlayerNumber, second.FirstName, second.LastName));
        Assert.False(log[1].IsRemoval);
        Assert.True(log[2].IsRemoval);
        Assert.Equal(PlayerCorrectionScope.AllRounds, log[2].Scope);
        Assert.All(log, entry => Assert.Null(entry.MovementUpdate));

        // Clearing E1 returns true, empties E1's log, and leaves E2's single entry in place.
        Assert.True(await ExternalRegistrationSupport.ClearEventQueue("E1"));
        Assert.Empty(await ExternalRegistrationSupport.GetPlayerLog("E1"));
        Assert.Single(await ExternalRegistrationSupport.GetPlayerLog("E2"));
    }

    [Fact]
    public async Task Log_ThatCannotBeOpened_GivesNeutralResults()
    {
        // The folder "missing" is never created, so the database cannot be opened at this path.
        ExternalRegistrationContext.DatabaseFilePath = Path.Combine(Folder, "missing", "log.db");

        // Each call below is expected to return normally. The persist calls give null, the read
        // gives an empty log, and the clear gives false.
        ExternalRegistrationSupport.UpdateDatabase();
        await ExternalRegistrationSupport.PersistEventQueueItems("E1", new[] { PlayerData("1", "A", "B") });
        Assert.Null(await ExternalRegistrationSupport.PersistPlayerRemoval("E1", PlayerData("1", "A", "B"), PlayerCorrectionScope.Unknown));
        Assert.Null(await ExternalRegistrationSupport.PersistMovementUpdate("E1", "S1", "A", 2));
        Assert.Empty(await ExternalRegistrationSupport.GetPlayerLog("E1"));
        Assert.False(await ExternalRegistrationSupport.ClearEventQueue("E1"));
    }
}
