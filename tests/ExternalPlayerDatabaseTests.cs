/*
 * Checks that ExternalPlayerDataBaseCommunicator reads a small SQLite player file built in the
 * per-test temporary folder. It splits each stored name into first and last names. A missing file
 * yields empty results plus one recorded import error. The file path is fetched through a delegate
 * at each read.
 */
using BellaLin.Bridgemate3.DapperGeneralSupport;
using Dapper;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Tests;

public class ExternalPlayerDatabaseTests : TempFolderTest
{
    /// <summary>
    /// Builds players.db with the PlayerNameDatabase table and two rows, one with a single-word
    /// name so the empty first-name case is covered, and returns its path.
    /// </summary>
    private string PlayerFile()
    {
        var path = Path.Combine(Folder, "players.db");
        using var connection = new SqliteConnection($"Data Source={path}");
        connection.Execute("CREATE TABLE PlayerNameDatabase (strID TEXT, Name TEXT, ID INTEGER, LastUpdate DATETIME);");
        connection.Execute("INSERT INTO PlayerNameDatabase VALUES (@strID, @Name, @ID, @LastUpdate);", new[]
        {
            new { strID = "101", Name = "Ann Marie Lee", ID = 101, LastUpdate = "2026-01-05 10:00:00" },
            new { strID = "102", Name = "Smith", ID = 102, LastUpdate = "2026-02-01 09:30:00" }
        });
        return path;
    }

    [Fact]
    public void Communicator_ReadsPlayersFromTheFile()
    {
        var path = PlayerFile();
        IExternalPlayerDataCommunication communicator = new ExternalPlayerDataBaseCommunicator(() => path);

        var ann = communicator.GetPlayer(101);
        Assert.Equal(("101", "Ann", "Marie Lee"), (ann.PlayerNumberId, ann.FirstName, ann.LastName));
        Assert.Null(communicator.GetPlayer(999));

        var players = communicator.GetPlayers();
        Assert.Equal(new[] { ("101", "Ann", "Marie Lee"), ("102", "", "Smith") },
            players.Select(p => (p.PlayerNumberId, p.FirstName, p.LastName)));
        Assert.Empty(communicator.ImportErrors);
    }

    [Fact]
    public void Communicator_WithAMissingFile_GivesNothingAndKeepsTheError()
    {
        var path = Path.Combine(Folder, "missing.db");
        IExternalPlayerDataCommunication communicator = new ExternalPlayerDataBaseCommunicator(() => path);

        Assert.Null(communicator.GetPlayer(101));
        Assert.Contains(path, Assert.Single(communicator.ImportErrors));
        Assert.Empty(communicator.GetPlayers());
        // A second failed read is expected to leave one error, not two.
        Assert.Single(communicator.ImportErrors);

        path = PlayerFile();
        Assert.NotNull(communicator.GetPlayer(101));
        Assert.Empty(communicator.ImportErrors);
    }
}
