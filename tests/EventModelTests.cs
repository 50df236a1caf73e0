/*
 * Checks the in-memory event tree: flat lists of rows are linked by each parent's Set methods,
 * then read back through BM3EntityBaseModel's getters. Also covers board-result helpers, movement
 * seating and device settings. Each Set method gets the whole list of rows, and the assertions
 * expect it to keep only the rows whose keys match that parent. The model itself holds only
 * events, scoring groups and players. Sections, tables, rounds, boards, results, movements,
 * participations and devices are reached by walking down from the events.
 */
using BellaLin.Bridgemate3;
using BellaLin.Bridgemate3.DapperGeneralSupport.Models;
using BM3Infrastructure.Enums;
using Xunit;

namespace Tests;

public class EventModelTests
{
    /// <summary>
    /// The data has two sections on purpose, so every getter has to gather items from both branches
    /// and show each item exactly once.
    /// </summary>
    [Fact]
    public void SetMethods_BuildTheTree_AndTheGettersReturnEachItemOnce()
    {
        // One event is built from a Guid and the other from the text "E2". Ids 1 and 2 are what
        // the sections' Event_Id values point to.
        var events = new List<Event> { new(Guid.NewGuid(), "Monday") { Id = 1 }, new("E2", "Tuesday") { Id = 2 } };
        // Section 10 has no SectionName, so it is expected to get the default "Section A". Section
        // 20 keeps "Main". Both sections point to scoring group 5.
        var sections = new List<Section> { new() { Id = 10, Event_Id = 1, Letter = "A", ScoringGroup_Id = 5 },
            new() { Id = 20, Event_Id = 2, Letter = "B", ScoringGroup_Id = 5, SectionName = "Main" } };
        // Group 6 has no section but one hand record. So GetHandrecords(5) should give 2, while
        // GetHandrecords() with no group gives all 3.
        var groups = new List<ScoringGroup> { new(5, default), new(6, default) };
        var handRecords = new List<HandRecord> { new(5, 1), new(5, 2), new(6, 1) };
        var tables = new List<BridgeTable> { new() { Section_Id = 10, TableNumber = 1 }, new() { Section_Id = 20, TableNumber = 1 } };
        var rounds = new List<Round> { new() { Section_Id = 10, TableNumber = 1, RoundNumber = 1 }, new() { Section_Id = 20, TableNumber = 1, RoundNumber = 1 } };
        // Boards 1 and 2 belong to section 10 and board 3 to section 20. GetBoards is therefore
        // expected to flatten to 1, 2, 3.
        var boards = new List<Board> { new() { Section_Id = 10, TableNumber = 1, RoundNumber = 1, BoardNumber = 1 },
            new() { Section_Id = 10, TableNumber = 1, RoundNumber = 1, BoardNumber = 2 }, new() { Section_Id = 20, TableNumber = 1, RoundNumber = 1, BoardNumber = 3 } };
        var movements = new List<Movement> { new() { Section_Id = 10, TableNumber = 1, RoundNumber = 1, PairNorthSouth = 1, PairEastWest = 2 },
            new() { Section_Id = 20, TableNumber = 1, RoundNumber = 1, PairNorthSouth = 3, PairEastWest = 4 } };
        var participations = new List<Participation> { new() { Section_Id = 10, TableNumber = 1, RoundNumber = 1, Direction = B3I_Direction.North, Player_Id = 7 } };
        var players = new List<Player> { new("1234") { Id = 7, FirstName = "Ann" } };
        // Result 4 names board 9, which no board row has. GetBoardResults is expected to give only
        // ids 1, 2 and 3, so a result without a matching board is never reached from the tree.
        var results = new List<BoardResult> { new() { Id = 1, Section_Id = 10, TableNumber = 1, RoundNumber = 1, BoardNumber = 1 },
            new() { Id = 2, Section_Id = 10, TableNumber = 1, RoundNumber = 1, BoardNumber = 2 },
            new() { Id = 3, Section_Id = 20, TableNumber = 1, RoundNumber = 1, BoardNumber = 3 },
            new() { Id = 4, Section_Id = 10, TableNumber = 1, RoundNumber = 1, BoardNumber = 9 } };
        // The single device sits at the NS direction of section 10, table 1. The setting row below
        // matches it on all three keys.
        var devices = new List<Bridgemate> { new() { Section_Id = 10, TableNumber = 1, Direction = B3I_Direction.NS } };
        var settings = new List<BridgemateSetting> { new() { Section_Id = 10, TableNumber = 1, Direction = B3I_Direction.NS, Key = "Language", Value = "en" } };
        // The two calls are at North and East, while the device is NS. Both are expected on that
        // device, so calls attach to it despite the different directions.
        var calls = new List<TDCall> { new() { Section_Id = 10, TableNumber = 1, Direction = B3I_Direction.North },
            new() { Section_Id = 10, TableNumber = 1, Direction = B3I_Direction.East } };

        // Parents are linked before their children's own Set calls. The getters then walk events,
        // sections, tables and rounds down to boards, results and movements.
        events.ForEach(ev => ev.SetSections(sections));
        groups.ForEach(group => { group.SetHandrecords(handRecords); group.SetSections(sections); });
        sections.ForEach(section => { section.SetTables(tables); section.SetScoringType(groups); });
        tables.ForEach(table => { table.SetRounds(rounds); table.SetBridgemates(devices); });
        rounds.ForEach(round => { round.SetBoards(boards); round.SetMovements(movements); round.SetBoardResults(results); });
        movements.ForEach(movement => movement.SetParticipations(participations));
        // Participation 7 is resolved against the player list, so it can report player number
        // "1234".
        participations.ForEach(participation => participation.SetPlayer(players));
        devices.ForEach(device => { device.SetSettings(settings); device.SetTDCalls(calls); });
        // Only events, scoring groups and players go into the model. Every other count below has
        // to come from the links set above.
        var model = new BM3EntityBaseModel { Events = new(events), ScoringGroups = new(groups), Players = new(players) };

        Assert.Equal(new[] { "A" }, events[0].Sections.Select(s => s.Letter));
        // A section takes its event's Guid, here the event built from Guid.NewGuid().
        Assert.Equal(events[0].Guid, sections[0].EventGuid);
        Assert.Equal(2, model.GetSections().Count());
        Assert.Equal(2, model.GetTables().Count());
        Assert.Equal(2, model.GetRounds().Count());
        Assert.Equal(new[] { 1, 2, 3 }, model.GetBoards().SelectMany(board => board.BoardIds));
        Assert.Equal(new[] { 1, 2, 3 }, model.GetBoardResults().Select(result => result.Id).OrderBy(id => id));
        // The predicate overload filters results after gathering. Section 20 holds only result 3.
        Assert.Equal(new[] { 3 }, model.GetBoardResults(result => result.Section_Id == 20).Select(result => result.Id));
        Assert.Equal(2, model.GetMovements().Count());
        Assert.Equal("1234", Assert.Single(model.GetParticipations()).PlayerNumberId);
        var device = Assert.Single(model.GetBridgemates());
        Assert.Equal("en", device.Settings.Settings["Language"]);
        Assert.Equal(2, device.TDCalls.Count);
        Assert.Equal(2, model.GetHandrecords(5).Count);
        Assert.Equal(3, model.GetHandrecords().Count);

        // Section 10 had no name, so "Section A" is its letter with a default prefix. Section 20's
        // "Main" is left alone.
        Assert.Equal(("Section A", "Main"), (sections[0].SectionName, sections[1].SectionName));
        // The Guid text is expected as 32 upper-case hex digits with no dashes.
        Assert.Matches("^[0-9A-F]{32}$", events[0].Guid);
    }

    [Fact]
    public void BoardResults_PassedInvertedDefendedGroupedAndLogged()
    {
        // A passed board is expected as two results, NorthSouth then EastWest. Both have level
        // code 90 and the same TickId.
        var passed = BoardResult.CreatePassedResults("A", 1, 2, 3).ToList();
        Assert.Equal(new[] { B3I_ScoringSide.NorthSouth, B3I_ScoringSide.EastWest }, passed.Select(r => r.ScoringSide));
        Assert.All(passed, r => Assert.Equal((B3I_ContractLevel)90, r.Level));
        Assert.Equal(passed[0].TickId, passed[1].TickId);

        // An artificial score keeps the side's code in Level and the opponents' code in
        // OpponentArtificialResult.
        var artificial = new BoardResult { ScoringSide = B3I_ScoringSide.EastWest, Level = (B3I_ContractLevel)91, OpponentArtificialResult = (B3I_ContractLevel)92 };
        // Inverting swaps the scoring side and swaps the two codes, so 91/92 for EastWest becomes
        // 92/91 for NorthSouth.
        var inverted = artificial.GetInvertedClone();
        Assert.Equal((B3I_ScoringSide.NorthSouth, (B3I_ContractLevel)92, (B3I_ContractLevel?)91), (inverted.ScoringSide, inverted.Level, inverted.OpponentArtificialResult));

        var round = new Round("A", 1, 2, new[] { 3, 4 });
        // The pairs are 1 (NS) and 2 (EW), and East also has its own seat number, 12.
        round.Movements.Add(new Movement("A", 1, 2) { PairNorthSouth = 1, PairEastWest = 2, East = 12 });
        var results = new List<BoardResult>
        {
            new() { Id = 1, TableNumber = 1, RoundNumber = 2, BoardNumber = 3, ScoringSide = B3I_ScoringSide.NorthSouth, DeclarerDirection = B3I_Direction.South },
            new() { Id = 2, TableNumber = 1, RoundNumber = 2, BoardNumber = 3, ScoringSide = B3I_ScoringSide.EastWest, DeclarerDirection = B3I_Direction.West },
            new() { Id = 3, TableNumber = 1, RoundNumber = 2, BoardNumber = 4, PairPlayer = 1 }
        };
        // Defenders are filled from the movement. Result 1 has South declaring for NS, so East's
        // 12 is expected. Result 2 has West declaring for EW, so NS pair 1 is expected. Result 3
        // has no declarer but has PairPlayer 1, so opponent pair 2 is expected.
        round.SetBoardResults(results);
        Assert.Equal(new[] { 12, 1, 2 }, results.Select(r => r.Defender));
        // Results are grouped by board number: board 3 has two results and board 4 has one.
        Assert.Equal(new[] { (3, 2), (4, 1) }, round.Boards.GetBoardResultsByBoard().Select(kv => (kv.Key, kv.Value.Count)).OrderBy(b => b));

        var result = results[0];
        result.LeadCardSuit = B3I_Suit.Hearts;
        result.LeadCardCard = B3I_CardRank.Queen;
        // The log line puts section, table, round, board and pairs before the contract text. The
        // declarer and the lead are then spelled out in full.
        Assert.Equal("Section A, table 1, round 2, board 3, NS 1 - EW 2: 3NTx S 10, declarer South, lead Hearts Queen",
            result.LogFileText("A", ConversionTests.ThreeNoTrumpDoubled(), 1, 2));
        result.IsDeleted = true;
        // A deleted result adds ", deleted" at the end. Here the call leaves out the pair numbers.
        Assert.EndsWith("lead Hearts Queen, deleted", result.LogFileText("A", ConversionTests.ThreeNoTrumpDoubled()));

        result.CreateDate = result.ModifyDate = new DateTime(2026, 5, 4, 21, 7, 9);
        // Both dates are formatted as "yyyy-MM-dd HH:mm:ss" in a 24-hour clock.
        Assert.Equal(("2026-05-04 21:07:09", "2026-05-04 21:07:09"), (result.Date_Created_Text, result.Date_Modified_Text));
    }

    [Fact]
    public void Movements_SeatParticipantsAndGroupIntoRounds()
    {
        // North is 0 and South is 17, and pairs are 4 (NS) and 5 (EW). This mix tests the fallback
        // from a seat number to a pair number.
        var movement = new Movement("A", 1, 2) { PairNorthSouth = 4, PairEastWest = 5, North = 0, South = 17 };
        var north = new Participation("100", B3I_Direction.North);

        // The first North participation is added. It takes on the movement's section, table and
        // round, not its own values.
        Assert.Equal(Model.AddOrUpdateResult.Added, movement.AddOrUpdateParticipation(north));
        Assert.Equal(("A", 1, 2), (north.SectionLetterId, north.TableNumber, north.RoundNumber));
        // A second North participation replaces the first one, so only "200" remains.
        Assert.Equal(Model.AddOrUpdateResult.Updated, movement.AddOrUpdateParticipation(new Participation("200", B3I_Direction.North)));
        Assert.Equal("200", Assert.Single(movement.Participations).PlayerNumberId);
        // A participation whose table (3) differs from the movement's table (1) is expected to be
        // rejected.
        Assert.Throws<ArgumentException>(() => movement.AddOrUpdateParticipation(new Participation("300", B3I_Direction.East) { TableNumber = 3 }));

        // North 0 falls back to the NS pair, 4. South uses its own 17. East is not set and gives
        // the EW pair, 5.
        Assert.Equal((4, 17, 5), (movement.GetParticipantNumber(B3I_Direction.North), movement.GetParticipantNumber(B3I_Direction.South),
            movement.GetParticipantNumber(B3I_Direction.East)));
        // NS is a pair direction, not a seat, so asking for its participant number throws.
        Assert.Throws<InvalidOperationException>(() => movement.GetParticipantNumber(B3I_Direction.NS));

        // Movements are grouped by round number. Tables 1 and 2 in round 1 form one round, and
        // this movement is alone in round 2. An unknown round gives null.
        var rounds = new RoundEntityList(new[] { new Movement("A", 1, 1), new Movement("A", 2, 1), movement });
        Assert.Equal(2, rounds.GetRound(1).Movements.Count);
        Assert.Same(movement, Assert.Single(rounds.GetRound(2).Movements));
        Assert.Null(rounds.GetRound(3));

        // Cloning with a new number also changes the clone's Player, and the original
        // participation keeps "100".
        var clone = north.Clone("300");
        Assert.Equal(("300", "300"), (clone.PlayerNumberId, clone.Player.PlayerNumber));
        Assert.Equal("100", north.Player.PlayerNumber);
    }

    [Fact]
    public void DeviceSettings_KeepTheFirstKeyAndOnlyTheirOwnRows()
    {
        // Table 2 has "Lang" twice, "en" then "nl". Table 3 has only "Beep".
        var rows = new List<BridgemateSetting>
        {
            new() { Section_Id = 1, TableNumber = 2, Direction = B3I_Direction.NS, Key = "Lang", Value = "en" },
            new() { Section_Id = 1, TableNumber = 2, Direction = B3I_Direction.NS, Key = "Lang", Value = "nl" },
            new() { Section_Id = 1, TableNumber = 3, Direction = B3I_Direction.NS, Key = "Beep", Value = "on" }
        };
        // The plain conversion ignores section, table and direction and keeps the first value of a
        // duplicate key. So Lang is "en" and Beep is "on".
        Assert.Equal(new Dictionary<string, string> { ["Lang"] = "en", ["Beep"] = "on" }, DapperGeneralSupportModule.ConvertSettingsToSettingsDictionary(rows));

        var device = new Bridgemate { Section_Id = 1, TableNumber = 2, Direction = B3I_Direction.NS, SectionLetterId = "A" };
        // SetSettings keeps only rows for the device's own section, table and direction. So the
        // table 3 "Beep" row is dropped.
        device.SetSettings(rows);
        Assert.Equal(new[] { "Lang" }, device.Settings.Settings.Keys);
        // The settings take the device's section letter and table number.
        Assert.Equal(("A", 2), (device.Settings.SectionLetterId, device.Settings.TableNumber));

        var table = new BridgeTable("B", 7);
        // AddBridgemate creates an NS device carrying the table's letter and number, with the
        // given dictionary as its settings.
        table.AddBridgemate(new Dictionary<string, string> { ["Lang"] = "fr" });
        var added = table.GetBridgemate();
        Assert.Equal(("B", 7, B3I_Direction.NS), (added.Settings.SectionLetterId, added.Settings.TableNumber, added.Settings.Direction));
        Assert.Equal("fr", added.Settings.Settings["Lang"]);
    }
}
