using BellaLin.Framework.Net5.Interfaces;
using BellaLin.Framework.Net5.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.Sqlite;
using System;
using System.Data.Common;

/// <summary>
/// Static helpers run before and around EF Core migrations on a SQLite file.
/// PrepareMigrateDataContext, Migrate and EnsureMigrationBaseline log failures instead of throwing
/// them.
/// </summary>
public static class MigrationHelper
{
    private const string LockTableName = "__EFMigrationsLock";

    private static readonly ILoggingService DebugLogger = LoggingProvider.GetLogger("DebugLogger");
    private static readonly ILoggingService ErrorLogger = LoggingProvider.GetLogger("ErrorLogger");
    private static readonly ILoggingService CompositeErrorLogger =
        new CompositeLogger(DebugLogger, ErrorLogger);

    /// <summary>
    /// Opens the given connection and leaves it open for the caller. Returns false only when an
    /// exception was caught; a failed lock clear still returns true.
    /// </summary>
    public static bool PrepareMigrateDataContext(DbConnection connection)
    {
        String msg = "PrepareMigrateDataContext(" + connection.DataSource + ")";
        Console.WriteLine(msg);
        DebugLogger.Debug(msg);
        try
        {
            // Closes idle pooled connections to the file first, so the journal-mode switches below
            // do not compete with handles left by earlier contexts.
            SqliteConnection.ClearAllPools();
            connection.Open();
            //Sets busy waiting
            using (var cmd = connection.CreateCommand())
            {
                // Waits up to 5000 ms on a locked database instead of failing at once with
                // SQLITE_BUSY. This applies only to this connection.
                cmd.CommandText = "PRAGMA busy_timeout=5000;";
                cmd.ExecuteNonQuery();
            }
            //Checks if busy waiting has been set
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = "PRAGMA busy_timeout";
                cmd.ExecuteScalar(); // may return null prior to 3.24.0
            }
            //Sets journal mode to DELETE (i.e. a rollback journal) and then sets WAL mode, this is for recovery of the database
            //This should ensure that WAL locks (-wal files)  and journal locks (-journal files) are cleared.
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = "PRAGMA journal_mode=DELETE;";
                cmd.ExecuteNonQuery();
            }
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = "PRAGMA journal_mode=WAL;";
                cmd.ExecuteNonQuery();
            }
            using (var cmd = connection.CreateCommand())
            {
                // A FULL checkpoint copies all WAL content back into the main database file.
                cmd.CommandText = "PRAGMA wal_checkpoint(FULL);";
                cmd.ExecuteNonQuery();
            }

            // The lock check and the lock clear each open their own connection from the same
            // connection string. The busy_timeout set above does not apply to them.
            if (MigrationLockExists(connection.ConnectionString))
            {
                msg = "Migrations are locked, freeing up....";
                Console.WriteLine(msg);
                DebugLogger.Debug(msg);
                msg = EnsureMigrationLockIsClear(connection.ConnectionString)
                    ? "Migrations were successfully unlocked"
                    : "Unlocking migrations failed.";
                Console.WriteLine(msg);
                DebugLogger.Debug(msg);
            }
            // Clears the pool again so the connections used by the lock helpers are closed rather
            // than kept pooled.
            SqliteConnection.ClearAllPools();
        }
        catch (Exception ex)
        {
            CompositeErrorLogger.Error(ex);
            return false;
        }

        msg = "Database migration preparation completed.";
        Console.WriteLine(msg);
        DebugLogger.Debug(msg);
        return true;
    }
    /// <summary>
    /// Always disposes the context, so the caller must not use it afterwards. Migration errors are
    /// logged and not rethrown, so the caller cannot see that migration failed.
    /// </summary>
    public static void Migrate(DbContext context)
    {
        try
        {
            var migrations = context.Database.GetPendingMigrations();
            context.Database.Migrate();
        }
        catch (Exception ex)
        {
            CompositeErrorLogger.Error(ex);
        }
        finally
        {
            try
            {
                context.Dispose();
            }
            catch (Exception ex)
            {
                CompositeErrorLogger.Error(ex);
            }
        }
    }

    /// <summary>
    /// Baseline an EXISTING database before migrations run.
    ///
    /// EF Core's MigrationsHistoryTable (<c>__EFMigrationsHistory</c>) is what tells
    /// <c>Database.Migrate()</c> which migrations are already applied. When a database
    /// file already exists but has no migration-history table — and this happens now that
    /// the migrations have been squashed into a single one — <c>Migrate()</c> assumes
    /// nothing has been applied and calls <c>ExecuteCreate</c>, which fails with
    /// <c>SQLite Error 1: 'table Boards already exists'</c> against the BM3 sections DB.
    ///
    /// This detects that situation: the schema objects exist (<paramref name="proofTable"/>)
    /// but the history table is missing or doesn't carry <paramref name="migrationId"/>.
    /// In that case it creates the history table and seeds it with the migration so
    /// <c>Migrate()</c> treats the existing schema as up to date. A genuinely fresh
    /// database (no schema yet) is left alone for <c>Migrate()</c> to create normally.
    /// </summary>
    public static void EnsureMigrationBaseline(DbConnection connection, string proofTable,
        string migrationId, string productVersion)
    {
        try
        {
            // SqliteCommand does not auto-open its connection, so we must open it ourselves
            // or ExecuteScalar throws "not open".
            if (connection.State != System.Data.ConnectionState.Open)
            {
                connection.Open();
            }

            var historyExists = TableExists(connection, "__EFMigrationsHistory");

            if (historyExists)
            {
                string known = string.Empty;
                bool seeded = false;
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT \"MigrationId\" FROM \"__EFMigrationsHistory\";";
                    using var reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        string id = reader.GetString(0);
                        known += (known.Length == 0 ? "" : ", ") + id;
                        if (id == migrationId) seeded = true;
                    }
                }

                // Diagnostic (DebugLogger):
                // exactly what the history table already contains. Reveals whether an
                // older database carries an OLDER baseline (e.g. 20250302) whose retired
                // migrations mean Migrate() tries to recreate tables that already exist.
                DebugLogger.Debug("EnsureMigrationBaseline: existing __EFMigrationsHistory = [" + known + "]");

                if (seeded)
                {
                    // Already baselined on an earlier run - nothing to do.
                    return;
                }
            }
            else
            {
                DebugLogger.Debug("EnsureMigrationBaseline: no __EFMigrationsHistory table yet.");
            }

            // Reached only when migrationId is not recorded. Without the proof table, nothing is
            // stamped, even if the history table holds other ids.
            if (!TableExists(connection, proofTable))
            {
                // Fresh database - nothing exists yet, Migrate() will create it properly.
                DebugLogger.Debug("EnsureMigrationBaseline: proof table '" + proofTable +
                                  "' absent; leaving creation to Migrate().");
                return;
            }

            // Uses the column layout EF Core reads from the history table: MigrationId as primary
            // key, plus ProductVersion.
            if (!historyExists)
            {
                using (var cmd = connection.CreateCommand())
                {
                    cmd.CommandText =
                        "CREATE TABLE IF NOT EXISTS \"__EFMigrationsHistory\" (" +
                        "\"MigrationId\" TEXT NOT NULL CONSTRAINT \"PK___EFMigrationsHistory\" PRIMARY KEY, " +
                        "\"ProductVersion\" TEXT NOT NULL);";
                    cmd.ExecuteNonQuery();
                }
            }

            using (var cmd = connection.CreateCommand())
            {
                // OR IGNORE turns a repeat insert of the same id into a no-op against the primary
                // key.
                cmd.CommandText =
                    "INSERT OR IGNORE INTO \"__EFMigrationsHistory\" " +
                    "(\"MigrationId\", \"ProductVersion\") VALUES ($id, $ver);";
                var pId = cmd.CreateParameter();
                pId.ParameterName = "$id";
                pId.Value = migrationId;
                cmd.Parameters.Add(pId);
                var pVer = cmd.CreateParameter();
                pVer.ParameterName = "$ver";
                pVer.Value = productVersion;
                cmd.Parameters.Add(pVer);
                cmd.ExecuteNonQuery();
            }

            DebugLogger.Info(
                $"{nameof(EnsureMigrationBaseline)}: baselined existing database — stamped '{migrationId}' as applied (schema table '{proofTable}' present).");
        }
        catch (Exception ex)
        {
            CompositeErrorLogger.Error(ex);
        }
    }

    /// <summary>
    /// The connection must already be open. Only matches objects of type 'table', with the name
    /// compared exactly (case-sensitive).
    /// </summary>
    private static bool TableExists(DbConnection connection, string tableName)
    {
        using var cmd = connection.CreateCommand();
        cmd.CommandText =
            "SELECT 1 FROM sqlite_master WHERE type='table' AND name=$name LIMIT 1;";
        var p = cmd.CreateParameter();
        p.ParameterName = "$name";
        p.Value = tableName;
        cmd.Parameters.Add(p);
        return cmd.ExecuteScalar() != null;
    }

    #region Migration lock
    /// <summary>
    /// Open sits outside the try, so a database that cannot be opened throws to the caller. Any
    /// query error after that is reported as "no lock".
    /// </summary>
    public static bool MigrationLockExists(string connectionString)
    {
        using var connection = new SqliteConnection(connectionString);
        connection.Open();

        try
        {
            // Check if the migration lock table exists
            using (var command = connection.CreateCommand())
            {
                command.CommandText = @"
                SELECT name 
                FROM sqlite_master 
                WHERE type='table' AND name='__EFMigrationsLock';";
                var tableExists = command.ExecuteScalar() != null;
                if (!tableExists) return false;
            }

            // If the table exists, check for lock records
            using (var command = connection.CreateCommand())
            {
                command.CommandText = @"
                SELECT COUNT(*) 
                FROM __EFMigrationsLock;";
                // COUNT(*) always returns one row, so the scalar is never null here.
                var count = Convert.ToInt32(command.ExecuteScalar());
                return count > 0; // Return true if any lock records exist
            }
        }
        catch
        {
            return false;
        }
    }
    /// <summary>
    /// Returns true when rows were deleted or when the table is missing. Returns false when the
    /// table exists but is already empty, or when the delete fails, for example on a busy database.
    /// </summary>
    public static bool EnsureMigrationLockIsClear(string connectionString)
    {
        using var connection = new SqliteConnection(connectionString);
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = @"
            DELETE FROM __EFMigrationsLock;
        ";
        try
        {
            var rowsAffected = command.ExecuteNonQuery();
            return rowsAffected > 0; // Returns true if rows were affected
        }
        catch (SqliteException ex) when (ex.SqliteErrorCode == SQLitePCL.raw.SQLITE_ERROR)
        {
            // If the table doesn't exist, consider it "cleared"
            return true;
        }
        catch
        {
            return false;
        }
    }
    #endregion
}
