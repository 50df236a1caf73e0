using Microsoft.Data.Sqlite;
using Xunit;

namespace Tests;

public class MigrationHelperTests : TempFolderTest
{
    private string NewDatabase(string name, params string[] statements)
    {
        var connectionString = $"Data Source={Path.Combine(Folder, name)}";
        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        foreach (var statement in statements)
        {
            using var command = connection.CreateCommand();
            command.CommandText = statement;
            command.ExecuteNonQuery();
        }
        return connectionString;
    }

    private static long Scalar(SqliteConnection connection, string sql)
    {
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        return Convert.ToInt64(command.ExecuteScalar() ?? 0L);
    }

    [Fact]
    public void PrepareMigrateDataContext_LeavesTheConnectionOpenInWalMode_AndClearsTheLock()
    {
        var connectionString = NewDatabase("prepare.db",
            "CREATE TABLE __EFMigrationsLock (Id INTEGER, Timestamp TEXT);", "INSERT INTO __EFMigrationsLock VALUES (1, 'now');");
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
        using var existing = new SqliteConnection(NewDatabase("existing.db", "CREATE TABLE Boards (Id INTEGER);"));
        MigrationHelper.EnsureMigrationBaseline(existing, "Boards", "20250101_Initial", "10.0.15");
        MigrationHelper.EnsureMigrationBaseline(existing, "Boards", "20250101_Initial", "10.0.15");
        Assert.Equal(1, Scalar(existing, "SELECT COUNT(*) FROM __EFMigrationsHistory WHERE MigrationId = '20250101_Initial';"));

        using var fresh = new SqliteConnection(NewDatabase("fresh.db"));
        MigrationHelper.EnsureMigrationBaseline(fresh, "Boards", "20250101_Initial", "10.0.15");
        Assert.Equal(0, Scalar(fresh, "SELECT COUNT(*) FROM sqlite_master WHERE name = '__EFMigrationsHistory';"));
    }

    [Fact]
    public void MigrationLock_IsFoundAndCleared_OnlyWhereItHasRows()
    {
        var noTable = NewDatabase("notable.db");
        Assert.False(MigrationHelper.MigrationLockExists(noTable));
        Assert.True(MigrationHelper.EnsureMigrationLockIsClear(noTable));

        var locked = NewDatabase("locked.db", "CREATE TABLE __EFMigrationsLock (Id INTEGER);", "INSERT INTO __EFMigrationsLock VALUES (1);");
        Assert.True(MigrationHelper.MigrationLockExists(locked));
        Assert.True(MigrationHelper.EnsureMigrationLockIsClear(locked));
        Assert.False(MigrationHelper.MigrationLockExists(locked));
        Assert.False(MigrationHelper.EnsureMigrationLockIsClear(locked));
    }
}
