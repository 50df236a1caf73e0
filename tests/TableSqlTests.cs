/*
 * Checks the table model classes against a real in-memory SQLite database and against exact SQL
 * strings. The creation and ALTER TABLE queries each model builds must run in SQLite and produce
 * the expected tables and columns. The field lists and parameter strings come from the models'
 * column attributes, and they must line up so that INSERTs bind each value by name. The remaining
 * tests pin the constraint, direction-filter and player query text character for character.
 */
using BellaLin.Bridgemate3.DapperGeneralSupport;
using BellaLin.Bridgemate3.DapperGeneralSupport.Models;
using BM3Infrastructure.Enums;
using Dapper;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Tests;

public class TableSqlTests
{
    /// <summary>
    /// One SqliteQueryBuilder is shared by every test, and the models that build SQL are handed it.
    /// </summary>
    private static readonly SqliteQueryBuilder Builder = new();

    /// <summary>
    /// An in-memory database lives only as long as its connection, so each test keeps the returned
    /// connection open for its whole body.
    /// </summary>
    private static SqliteConnection OpenInMemory()
    {
        var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        return connection;
    }

    [Fact]
    public void EveryModel_GivesCreationSqlThatSqliteAccepts()
    {
        var models = new ITableDefinition[]
        {
            new Event(Builder), new ScoringGroup(Builder), new Section(Builder), new BridgeTable(Builder), new Round(Builder),
            new Board(Builder), new BoardResult(Builder), new Movement(Builder), new Participation(Builder), new Player(Builder),
            new Bridgemate(Builder), new BridgemateSetting(Builder), new TDCall(Builder), new HandRecord(Builder), new DataQueue(Builder)
        };
        using var connection = OpenInMemory();

        foreach (var model in models)
            connection.Execute(model.CreationQuery());

        // sqlite_sequence is created by SQLite itself for AUTOINCREMENT tables, so it is left out
        // of the comparison.
        var tables = connection.Query<string>("SELECT name FROM sqlite_master WHERE type = @type AND name <> @skipped",
            new { type = "table", skipped = "sqlite_sequence" });
        // Both sides are sorted because sqlite_master does not promise the order of creation.
        Assert.Equal(models.Select(m => m.GetTableName()).OrderBy(n => n), tables.OrderBy(n => n));
        // notnull is quoted because it is an SQL keyword.
        var bridgemateColumns = connection.Query<(long cid, string name, string type, long notnull)>(
            "SELECT cid, name, type, \"notnull\" FROM pragma_table_info(@table)", new { table = "Bridgemate" }).ToList();
        Assert.Equal(new[] { "Section_Id", "TableNumber", "Direction", "SerialNumber", "BatteryLevel", "BmType", "CreateDate", "ModifyDate" },
            bridgemateColumns.Select(c => c.name));
        // Index 3 is SerialNumber; its declared type is kept as the text STRING, and notnull is 1.
        Assert.Equal(("STRING", 1L), (bridgemateColumns[3].type, bridgemateColumns[3].notnull));
    }

    [Fact]
    public void AlterTableQueries_AddColumnsToAnExistingTable()
    {
        using var connection = OpenInMemory();
        connection.Execute("CREATE TABLE [Player] ([Id] INTEGER)");
        var player = new Player(Builder);

        connection.Execute(player.AlterTableQuery(new List<string> { "FirstName", "Source" }));
        connection.Execute(player.AlterTableSingleColumnQuery("CreateDate"));

        var columns = connection.Query<(string name, string type)>("SELECT name, type FROM pragma_table_info(@table)", new { table = "Player" });
        Assert.Equal(new[] { ("Id", "INTEGER"), ("FirstName", "STRING"), ("Source", "INTEGER"), ("CreateDate", "DATETIME") }, columns);
    }

    [Fact]
    public void FieldLists_FollowRankAndReadFlagsFromTheColumnAttribute()
    {
        // Models built without a builder are enough for reading field metadata.
        var bridgemate = new Bridgemate();
        var serialNumber = bridgemate.GetAllFields(false, false).Single(f => f.FieldName == "SerialNumber");
        Assert.Equal((11, true), (serialNumber.FieldRank, serialNumber.NotNull));
        var key = new BridgemateSetting().GetAllFields(false, false).Single(f => f.FieldName == "Key");
        Assert.Equal((11, true), (key.FieldRank, key.NotNull));

        Assert.Equal(new[] { "[Section_Id]", "[TableNumber]", "[Direction]", "[SerialNumber]", "[BatteryLevel]", "[BmType]" },
            bridgemate.AllSqlTableFields(false, true));
        Assert.Equal(new[] { "[Section_Id]", "[TableNumber]", "[RoundNumber]", "[BoardNumber]", "[ScoringSide]" },
            new BoardResult().AllSqlTableFields(true, true).Take(5));
        // Column names and @-parameters come out in the same order, so the two strings can be
        // paired in one INSERT.
        Assert.Equal("[Type],[Source],[Record_Id],[Processed]", new DataQueue(Builder).AllSqlTableFieldsEnumerationString(true, true));
        Assert.Equal("@Type,@Source,@Record_Id,@Processed", new DataQueue(Builder).AllTableValuesEnumerationString(true, true));
        Assert.Equal("@Section_Id,@TableNumber,@UpdateAction", BridgeTable.AllValuesEnumerationString());
        Assert.Equal(new[] { "[Id]", "[SectionLetterId]", "[Section_Id]", "[TableNumber]", "[Direction]" }, new TDCall().AllSqlTableFields(false, true).Take(5));
    }

    [Fact]
    public void InsertParameters_BindEveryValueByName()
    {
        using var connection = OpenInMemory();
        // Foreign keys are turned off so rows can be inserted without parent rows, and the three
        // creation queries run in one Execute call.
        connection.Execute("PRAGMA foreign_keys = OFF;" + new BoardResult(Builder).CreationQuery() + new Bridgemate(Builder).CreationQuery()
            + new Section(Builder).CreationQuery());

        // The explicit column list has to match the order of AllValuesEnumerationString, since
        // Dapper binds each @name to the property of the same name.
        connection.Execute("INSERT INTO BoardResult (Section_Id, TableNumber, RoundNumber, BoardNumber, ScoringSide, PairPlayer, PairSwitch, "
            + "DeclarerDirection, Denomination, Level, Stake, Tricks, ScorePoint, LeadCardSuit, LeadCardCard, Completed, IsDeleted, CreateDate, "
            + $"ModifyDate) VALUES ({BoardResult.AllValuesEnumerationString()})", new BoardResult { BoardNumber = 4, Completed = BoardResult.IsCompleted });
        var device = new Bridgemate { Section_Id = 1, TableNumber = 2, Direction = B3I_Direction.NS, SerialNumber = "BM-7" };
        // Bridgemate and Section are bound through PersistableObject rather than through the model
        // instance itself.
        connection.Execute($"INSERT INTO Bridgemate ({string.Join(",", Bridgemate.AllDbProperties)}) VALUES ({Bridgemate.AllValuesEnumerationString()})",
            device.PersistableObject);
        var section = new Section { Id = 3, Event_Id = 1, Letter = "A" };
        connection.Execute($"INSERT INTO Section ({string.Join(",", Section.AllDbProperties)}) VALUES ({Section.AllValuesEnumerationString()})",
            section.PersistableObject);

        // The test expects BoardResult.IsCompleted to be stored as 1.
        Assert.Equal((4L, 1L), connection.QuerySingle<(long, long)>("SELECT BoardNumber, Completed FROM BoardResult"));
        Assert.Equal("BM-7", connection.ExecuteScalar<string>("SELECT SerialNumber FROM Bridgemate"));
        Assert.Equal("A", connection.ExecuteScalar<string>("SELECT Letter FROM Section WHERE Id = @Id", new { section.Id }));
    }

    [Fact]
    public void ModelsMadeForTheirSql_GiveEmptyContents()
    {
        // Models made only to build SQL are expected to hold no settings or results. ToString then
        // shows an empty section letter and zero table and round numbers.
        Assert.Equal(0, new BridgemateSetting(Builder).NumberOfSettings);
        var board = new Board(Builder);
        Assert.Empty(board.GetBoardResultsByBoard());
        Assert.Equal("Section '', table 0, round 0, boards: ", board.ToString());
    }

    [Fact]
    public void ConstraintQueries_AddAndDropEveryConstraint()
    {
        var setting = new BridgemateSetting();
        // The whole string is compared, doubled spaces included, so any change in spacing fails
        // the test.
        Assert.Equal("Alter Table  [BridgemateSetting]  Add   CONSTRAINT fk_bmsetting FOREIGN KEY ([Section_Id] , [TableNumber] , [Direction])"
            + " REFERENCES [Bridgemate] ([Section_Id] , [TableNumber] , [Direction]) ON DELETE CASCADE  ON UPDATE CASCADE ",
            setting.AddConstraintsQuery());
        // Round's two constraints are dropped in one statement, separated by a comma.
        Assert.Equal("Alter Table  [Round]  Drop Constraint  cUniqueRounds ,  bridgetable ", new Round().RemoveConstraintsQuery());

        var dataQueue = new DataQueue(Builder);
        Assert.Equal(" CONSTRAINT unq_dataqueue_id UNIQUE ([Id])", dataQueue.ConstraintsDefinitionString(Assert.Single(dataQueue.GetConstraints())));
        // Event has no constraints, so only the ALTER TABLE prefix is left.
        Assert.Equal("Alter Table  [Event] ", new Event().AddConstraintsQuery());
    }

    [Fact]
    public void OneDirectionClause_KeepsDeclarerSideRowsAndRowsWithoutDeclarer()
    {
        using var connection = OpenInMemory();
        connection.Execute("PRAGMA foreign_keys = OFF;" + new BoardResult(Builder).CreationQuery());
        // Rows are kept when the declarer sits on the scoring side. With no declarer, only the
        // NorthSouth and All sides are kept.
        var rows = new (B3I_Direction declarer, B3I_ScoringSide side, bool kept)[]
        {
            (B3I_Direction.North, B3I_ScoringSide.NorthSouth, true), (B3I_Direction.South, B3I_ScoringSide.EastWest, false),
            (B3I_Direction.West, B3I_ScoringSide.EastWest, true), (B3I_Direction.East, B3I_ScoringSide.NorthSouth, false),
            (B3I_Direction.None, B3I_ScoringSide.NorthSouth, true), (B3I_Direction.None, B3I_ScoringSide.All, true),
            (B3I_Direction.None, B3I_ScoringSide.EastWest, false)
        };
        for (int board = 0; board < rows.Length; board++)
            connection.Execute("INSERT INTO BoardResult (BoardNumber, DeclarerDirection, ScoringSide) VALUES (@board, @declarer, @side)",
                new { board, declarer = (int)rows[board].declarer, side = (int)rows[board].side });

        var kept = connection.Query<int>($"SELECT BoardNumber FROM BoardResult WHERE {BoardResult.OneDirectionClause()} ORDER BY BoardNumber");

        Assert.Equal(Enumerable.Range(0, rows.Length).Where(board => rows[board].kept), kept);
    }

    [Fact]
    public void PlayerQueries_QuoteNumbersAndAliasColumns()
    {
        // Player numbers are quoted as strings, and the apostrophe in O'Neil is doubled.
        Assert.Equal("Update DataQueue  Set Processed=False  Where Type= 3  And Id In (Select Id From Player Pl Where Pl.PlayerNumber In  ('12','O''Neil')) ",
            Player.ResetUpdateFlagQuery(new[] { "12", "O'Neil" }));
        // With an empty list, the whole And clause is left out instead of producing an empty IN
        // list.
        Assert.Equal("Update DataQueue  Set Processed=False  Where Type= 3 ", Player.ResetUpdateFlagQuery(Array.Empty<string>()));
        // The alias is followed by a dot before each column, Id is renamed DatabaseId, and an
        // empty alias gives bare column names.
        Assert.StartsWith("p.Id As DatabaseId, p.PlayerNumber As PlayerNumber, ", Player.AllFieldsForSelect("p"));
        Assert.StartsWith("Id As DatabaseId, PlayerNumber As PlayerNumber, ", Player.AllFieldsForSelect(""));
    }
}
