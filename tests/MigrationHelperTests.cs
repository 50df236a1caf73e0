/*
 * Exercises MigrationHelper against small SQLite files built in a fresh temporary folder. Each
 * test seeds a file with raw SQL and hands MigrationHelper either a connection or the connection
 * string. It then inspects the file to see what changed: journal mode, connection state, the
 * migration history table and the migration lock table.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Tests;

public class MigrationHelperTests : TempFolderTest
{
    /// <summary>
    /// Opens a connection even when no statements are given, so the file exists on disk. It returns
    /// the connection string rather than the connection, so each caller opens its own; statements
    /// without parameters pass null for values.
    /// </summary>
    private string NewDatabase(string name, params (string sql, object values)[] statements)
    {
        var connectionString = $"Data Source={Path.Combine(Folder, name)}";
        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        foreach (var (sql, values) in statements)
            connection.Execute(sql, values);
        return connectionString;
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
        Assert.Equal("wal", connection.ExecuteScalar<string>("PRAGMA journal_mode;"));
        Assert.Equal(0, connection.ExecuteScalar<long>("SELECT COUNT(*) FROM __EFMigrationsLock;"));
    }

    [Fact]
    public void EnsureMigrationBaseline_StampsAnExistingSchemaOnce_AndLeavesAFreshFileAlone()
    {
        using var existing = new SqliteConnection(NewDatabase("existing.db", ("CREATE TABLE Boards (Id INTEGER);", null)));
        MigrationHelper.EnsureMigrationBaseline(existing, "Boards", "20250101_Initial", "10.0.15");
        MigrationHelper.EnsureMigrationBaseline(existing, "Boards", "20250101_Initial", "10.0.15");
        Assert.Equal(1, existing.ExecuteScalar<long>("SELECT COUNT(*) FROM __EFMigrationsHistory WHERE MigrationId = @id;", new { id = "20250101_Initial" }));

        using var fresh = new SqliteConnection(NewDatabase("fresh.db"));
        // With no Boards table in the file, the call is expected not to create
        // __EFMigrationsHistory at all.
        MigrationHelper.EnsureMigrationBaseline(fresh, "Boards", "20250101_Initial", "10.0.15");
        Assert.Equal(0, fresh.ExecuteScalar<long>("SELECT COUNT(*) FROM sqlite_master WHERE name = @name;", new { name = "__EFMigrationsHistory" }));
    }

    [Fact]
    public void MigrationLock_IsFoundAndCleared_OnlyWhereItHasRows()
    {
        var noTable = NewDatabase("notable.db");
        Assert.False(MigrationHelper.MigrationLockExists(noTable));
        // No lock table: MigrationLockExists is expected to be false while
        // EnsureMigrationLockIsClear still returns true.
        Assert.True(MigrationHelper.EnsureMigrationLockIsClear(noTable));

        var locked = NewDatabase("locked.db", ("CREATE TABLE __EFMigrationsLock (Id INTEGER);", null),
            ("INSERT INTO __EFMigrationsLock VALUES (@Id);", new { Id = 1 }));
        Assert.True(MigrationHelper.MigrationLockExists(locked));
        Assert.True(MigrationHelper.EnsureMigrationLockIsClear(locked));
        Assert.False(MigrationHelper.MigrationLockExists(locked));
        // Once the rows are gone the table still exists, and the same call is now expected to
        // return false.
        Assert.False(MigrationHelper.EnsureMigrationLockIsClear(locked));
    }
}
