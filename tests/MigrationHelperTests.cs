using Dapper;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Tests;

public class MigrationHelperTests : TempFolderTest
{
    private string NewDatabase(string name, params (string sql, object values)[] statements)
    {
        var connectionString = $"Data Source={Path.Combine(Folder, name)}";
        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        foreach (var (sql, values) in statements)
            connection.Execute(sql, values);
        return connectionString;
    }

    private static long Scalar(SqliteConnection connection, string sql, string value = null)
    {
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        if (value != null)
            command.Parameters.AddWithValue("@value", value);
        return Convert.ToInt64(command.ExecuteScalar() ?? 0L);
    }

    [Fact]
    public void PrepareMigrateDataContext_LeavesTheConnectionOpenInWalMode_AndClearsTheLock()
    {
        var connectionString = NewDatabase("prepare.db",
            ("CREATE TABLE __EFMigrationsLock (Id INTEGER, Timestamp TEXT);", null),
            ("INSERT INTO __EFMigrationsLock VALUES (@Id, @Timestamp);", new { Id = 1, Timestamp = "now" }));
        using var connection = new SqliteConnection(connectionString);

        Assert.True(MigrationHelper.PrepareMigrateDataContext(connection));

        Assert.Equal(System.Data.ConnectionState.Open, connection.State);
        using var command = connection.CreateCommand();
        command.CommandText = "PRAGMA journal_mode;";
        Assert.Equal("wal", command.ExecuteScalar());
        Assert.Equal(0, Scalar(connection, "SELECT COUNT(*) FROM __EFMigrationsLock;"));
    }

    [Fact]
    public void EnsureMigrationBaseline_StampsAnExistingSchemaOnce_AndLeavesAFreshFileAlone()
    {
        using var existing = new SqliteConnection(NewDatabase("existing.db", ("CREATE TABLE Boards (Id INTEGER);", null)));
        MigrationHelper.EnsureMigrationBaseline(existing, "Boards", "20250101_Initial", "10.0.15");
        MigrationHelper.EnsureMigrationBaseline(existing, "Boards", "20250101_Initial", "10.0.15");
        Assert.Equal(1, Scalar(existing, "SELECT COUNT(*) FROM __EFMigrationsHistory WHERE MigrationId = @value;", "20250101_Initial"));

        using var fresh = new SqliteConnection(NewDatabase("fresh.db"));
        MigrationHelper.EnsureMigrationBaseline(fresh, "Boards", "20250101_Initial", "10.0.15");
        Assert.Equal(0, Scalar(fresh, "SELECT COUNT(*) FROM sqlite_master WHERE name = @value;", "__EFMigrationsHistory"));
    }

    [Fact]
    public void MigrationLock_IsFoundAndCleared_OnlyWhereItHasRows()
    {
        var noTable = NewDatabase("notable.db");
        Assert.False(MigrationHelper.MigrationLockExists(noTable));
        Assert.True(MigrationHelper.EnsureMigrationLockIsClear(noTable));

        var locked = NewDatabase("locked.db", ("CREATE TABLE __EFMigrationsLock (Id INTEGER);", null),
            ("INSERT INTO __EFMigrationsLock VALUES (@Id);", new { Id = 1 }));
        Assert.True(MigrationHelper.MigrationLockExists(locked));
        Assert.True(MigrationHelper.EnsureMigrationLockIsClear(locked));
        Assert.False(MigrationHelper.MigrationLockExists(locked));
        Assert.False(MigrationHelper.EnsureMigrationLockIsClear(locked));
    }
}
