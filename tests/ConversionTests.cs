/*
 * Checks how the application's models turn into entities, query text and hand records, and back.
 * Each fact builds its own input and compares against fixed expected values. ThreeNoTrumpDoubled
 * is shared with the other test classes, so changing it changes their expectations too. The
 * board-result and hand-record facts check a conversion in both directions, or a good input and a
 * bad one, so that a silent fallback would be caught.
 */
using BellaLin.Bridge.Net5.Domain;
using BellaLin.Bridgemate3;
using BellaLin.Bridgemate3.DapperGeneralSupport;
using BellaLin.Bridgemate3.DapperGeneralSupport.Models;
using BellaLin.Bridgemate3.Infrastructure.Interfaces;
using BellaLin.Bridgemate3.Infrastructure.Models;
using BM3Infrastructure.Enums;
using Xunit;

namespace Tests;

public class ConversionTests
{
    /// <summary>
    /// The contract is 3NT doubled by South with 10 tricks and a heart lead of rank 12. The
    /// expectations below read rank 12 as the queen.
    /// </summary>
    internal static BridgeContract ThreeNoTrumpDoubled() => new()
    {
        Level = 3, Denomination = BridgeDenomination.NoTrump, Stake = BridgeStake.Doubled,
        Declarer = BridgeSeat.South, Tricks = 10, LeadSuit = BridgeDenomination.Hearts, LeadRank = 12
    };

    /// <summary>
    /// The section id comes from the dictionary entry for the model's section letter, not from the
    /// model itself. The contract fields are copied across one by one.
    /// </summary>
    [Fact]
    public void ConvertBoardResult_TakesSectionIdAndContractParts()
    {
        // Ticks are taken from a fixed local time, so CreateDate can be compared exactly with new
        // DateTime(ticks).
        var ticks = new DateTime(2026, 3, 1, 19, 30, 0).Ticks;
        // "B", 4, 2 and 7 are the values expected back as section letter, table, round and board.
        // PairPlayer 5, Opponent 9 and Complete 1 are expected as PairPlayer, Defender and
        // Completed.
        var model = new BoardResultModel(ticks, 0L, "B", 4, 2, 7, B3I_ScoringSide.NorthSouth, ThreeNoTrumpDoubled(),
            B3I_Source.Device, false) { PairPlayer = 5, Opponent = 9, Complete = 1 };
        // The first item of the tuple, 12, is the value expected as Section_Id. The other two
        // tuple items are not checked here.
        var sections = new Dictionary<string, (int, WinnersType, bool)> { ["B"] = (12, WinnersType.OpenNSOpenEW, false) };

        var result = new BM3ModelToEntityConverter().ConvertBoardResult(model, sections);

        Assert.Equal((12, 4, 2, 7), (result.Section_Id, result.TableNumber, result.RoundNumber, result.BoardNumber));
        Assert.Equal((B3I_ContractLevel)3, result.Level);
        Assert.Equal(B3I_Denomination.NoTrump, result.Denomination);
        Assert.Equal(B3I_Stake.Doubled, result.Stake);
        Assert.Equal(B3I_Direction.South, result.DeclarerDirection);
        Assert.Equal(10, result.Tricks);
        Assert.Equal(B3I_Suit.Hearts, result.LeadCardSuit);
        // LeadRank 12 on the contract is expected to map to B3I_CardRank.Queen.
        Assert.Equal(B3I_CardRank.Queen, result.LeadCardCard);
        Assert.Equal((5, 9, (sbyte)1), (result.PairPlayer, result.Defender, result.Completed));
        Assert.Equal(new DateTime(ticks), result.CreateDate);

        // "Z" has no entry in the sections dictionary, so the conversion is expected to throw
        // ArgumentException instead of guessing a section.
        model.SectionLetterId = "Z";
        Assert.Throws<ArgumentException>(() => new BM3ModelToEntityConverter().ConvertBoardResult(model, sections));
    }

    [Fact]
    public void UpdateAndDeleteQueryStrings_NameEveryFieldAndParameter()
    {
        // In each pair the first name becomes the parameter (@SectionId) and the second becomes
        // the bracketed column ([Section_Id]).
        var keys = new[] { new DbFieldsInformation("SectionId", "Section_Id"), new DbFieldsInformation("Table", "TableNumber") };
        var values = new[] { new DbFieldsInformation("Serial", "SerialNumber"), new DbFieldsInformation("Battery", "BatteryLevel") };

        // The comparison is exact text, so the doubled spaces around the SET items and the WHERE
        // columns are part of the expected output.
        Assert.Equal("UPDATE [Bridgemate] SET [SerialNumber] = @Serial , [BatteryLevel] = @Battery  WHERE  [Section_Id]  = @SectionId AND  [TableNumber]  = @Table;",
            DapperGeneralSupportModule.UpdateQueryString("[Bridgemate]", keys, values));
        // DELETE is expected to use the same WHERE clause as UPDATE, built from the same key list.
        Assert.Equal("DELETE FROM [Bridgemate] WHERE  [Section_Id]  = @SectionId AND  [TableNumber]  = @Table;",
            DapperGeneralSupportModule.DeleteQueryString("[Bridgemate]", keys));
    }

    [Fact]
    public void HandRecord_HoldsSuitStringsAndTricks_AndGivesTheDealBack()
    {
        // Each hand gets one suit, and every other suit stays None. That way both the text of a
        // filled suit and the text of an empty suit can be checked.
        var deal = new BridgeHandrecord
        {
            NorthSpades = CardSet.Ace | CardSet.King | CardSet.Ten | CardSet.Two,
            EastHearts = CardSet.Queen | CardSet.Jack | CardSet.Nine,
            SouthDiamonds = CardSet.Ten,
            WestClubs = CardSet.Eight | CardSet.Three
        };
        var plain = new HandRecord(3, 11, deal);
        // The ten is expected as "10", so Ace, King, Ten and Two read "AK102".
        Assert.Equal("AK102", plain.NorthSpades);
        Assert.Equal("QJ9", plain.EastHearts);
        Assert.Equal("10", plain.SouthDiamonds);
        Assert.Equal("83", plain.WestClubs);
        // A suit with no cards is expected as an empty string, not null.
        Assert.Equal("", plain.NorthHearts);
        // No OptimalTricks value is set yet, so the record is expected to report no evaluation
        // data.
        Assert.False(plain.HasHandEvaluationData());

        // Reflection sets all 20 OptimalTricks properties: 9 for North spades and 4 for the rest.
        // The tuple check below can then tell North spades apart from the others.
        deal.OptimalTricksNorthSpades = 9;
        foreach (var property in typeof(BridgeHandrecord).GetProperties().Where(p => p.Name.StartsWith("OptimalTricks") && p.Name != "OptimalTricksNorthSpades"))
            property.SetValue(deal, 4);
        var evaluated = new HandRecord(3, 11, deal);
        Assert.True(evaluated.HasHandEvaluationData());
        Assert.Equal((9, 4, 4), (evaluated.dd_NorthSpades, evaluated.dd_EastNoTrump, evaluated.dd_WestClubs));

        // "AKT2" uses T for the ten. Reading it back must still give the same cards as the
        // original "AK102".
        evaluated.NorthSpades = "AKT2";
        var back = evaluated.GetHandrecord();
        Assert.Equal(deal.NorthSpades, back.NorthSpades);
        Assert.Equal(deal.EastHearts, back.EastHearts);
        Assert.Equal(deal.SouthDiamonds, back.SouthDiamonds);
        Assert.Equal(deal.WestClubs, back.WestClubs);
        // A suit left empty on the way in must come back as CardSet.None.
        Assert.Equal(CardSet.None, back.EastSpades);
    }

    [Fact]
    public void ModelList_RefusesDuplicateKeys_AndFindsRemovesAndCopies()
    {
        // The list is keyed by player number, so a second "100" counts as a duplicate.
        var list = new PlayerEntityList();
        Assert.True(list.Add(new Player("100")));
        // The list's own Add reports a duplicate by returning false. The ICollection<Player>.Add
        // below has no return value, so it throws InvalidOperationException instead.
        Assert.False(list.Add(new Player("100")));
        Assert.Throws<InvalidOperationException>(() => ((ICollection<Player>)list).Add(new Player("100")));
        ((ICollection<Player>)list).Add(new Player("200"));

        Assert.Equal("200", list.GetById("200").PlayerNumber);
        Assert.Null(list.GetById("300"));
        var copy = new Player[3];
        // Copying at offset 1 into an array of 3 leaves slot 0 null, hence the null at the start
        // of the expected sequence.
        list.CopyTo(copy, 1);
        Assert.Equal(new[] { null, "100", "200" }, copy.Select(p => p?.PlayerNumber));

        // Removal matches by key, because a new Player("100") instance removes the stored one. A
        // second removal returns false.
        Assert.True(list.Remove(new Player("100")));
        Assert.False(list.Remove(new Player("100")));
        Assert.Equal("200", Assert.Single(list).PlayerNumber);
    }

    [Fact]
    public void BridgeTable_MapsUpdateRequestsToRounds_AndClearsItsUpdate()
    {
        // Fixed mappings: NextSegment gives -1, MovementPairs gives 998 and AllDataExceptPlayers
        // gives 996. A value outside the enum, such as 42, throws.
        Assert.Equal(-1, BridgeTable.ToTableUpdateFromdRound(UpdateRequest.NextSegment));
        Assert.Equal(998, BridgeTable.ToTableUpdateFromdRound(UpdateRequest.MovementPairs));
        Assert.Equal(996, BridgeTable.ToTableUpdateFromdRound(UpdateRequest.AllDataExceptPlayers));
        Assert.Throws<ArgumentOutOfRangeException>(() => BridgeTable.ToTableUpdateFromdRound((UpdateRequest)42));

        var table = new BridgeTable("A", 1) { UpdateAction = TableUpdateAction.ResetBridgemate };
        table.HasClientUpdate = true;
        Assert.True(table.HasClientUpdate);
        // Clearing HasClientUpdate is expected to reset UpdateAction to NoUpdates, not just the
        // flag.
        table.HasClientUpdate = false;
        Assert.Equal(TableUpdateAction.NoUpdates, table.UpdateAction);
    }
}
