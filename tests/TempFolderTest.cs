using Microsoft.Data.Sqlite;

namespace Tests;

/// <summary>
/// Gives each test a new temporary folder for its SQLite files, and removes it afterwards.
/// </summary>
public abstract class TempFolderTest : IDisposable
{
    protected readonly string Folder = Directory.CreateTempSubdirectory("scoringtests").FullName;

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        Directory.Delete(Folder, true);
    }
}
