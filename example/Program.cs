// A short tour of the library: the event-queue log, the player-name database and the table SQL.
// Usage: dotnet run --project example [working folder]
using BellaLin.Bridgemate3.DapperGeneralSupport;
using BellaLin.Bridgemate3.DapperGeneralSupport.Models;
using BellaLin.Bridgemate3.Infrastructure.Models;
using BellaLin.Bridgemate3.Infrastructure.Models.EventQueue;
using BellaLin.Framework.Net5.Extensions;
using BM3Infrastructure.Enums;
using Dapper;
using Microsoft.Data.Sqlite;
using PlayerRegistrationDataManagement.Context;

// With an argument, the folder is created if missing and then reused. Without one, each run makes
// a new temp folder whose name starts with "scoring", so both database files start out absent.
string folder = args.Length > 0 ? Directory.CreateDirectory(args[0]).FullName : Directory.CreateTempSubdirectory("scoring").FullName;
Console.WriteLine($"Working folder: {folder}");

// 1. The event-queue log.
ExternalRegistrationContext.DatabaseFilePath = Path.Combine(folder, "eventqueue.db");
// This must follow the DatabaseFilePath assignment, because the context reads that static property
// each time it configures a connection.
ExternalRegistrationSupport.UpdateDatabase();
// A new key for each run, used by every persist and read call below.
string eventGuid = Guid.NewGuid().ToUpperCaseUndashedString();
// The arguments in order: session "session-1", id 1, sent from the device at the NS side of table
// 3 in section A, round 1, player "1042" seated North as Ann Lee.
var seated = new SetPlayerDataEventQueueItem("session-1", 1, B3I_Source.Device, "A", 3, B3I_Direction.NS, 1,
    B3I_Moment.Full, "1042", B3I_Direction.North, "Ann", "Lee");
await ExternalRegistrationSupport.PersistEventQueueItems(eventGuid, new[] { seated }, PlayerCorrectionScope.CurrentRound);
// The same item is stored again as a removal; the loop below prints ", removed" for entries that
// have IsRemoval set.
await ExternalRegistrationSupport.PersistPlayerRemoval(eventGuid, seated, PlayerCorrectionScope.CurrentRound);
var movementUpdate = await ExternalRegistrationSupport.PersistMovementUpdate(eventGuid, "session-1", "A", 2);
Console.WriteLine($"\nPlayer log of event {eventGuid}:");
foreach (var entry in await ExternalRegistrationSupport.GetPlayerLog(eventGuid))
{
    // The cast holds only while the log returns SetPlayerData items, as it does here; any other
    // item would throw InvalidCastException.
    var item = (SetPlayerDataEventQueueItem)entry.Item;
    Console.WriteLine($"  {entry.TimeStamp:HH:mm:ss} section {item.SectionLetters} table {item.TableNumber} {item.Position}: " +
                      $"{item.PlayerNumber} {item.FirstName} {item.LastName}, scope {entry.Scope}{(entry.IsRemoval ? ", removed" : "")}");
}
// The ?. chain prints empty fields instead of throwing when the result or its MovementUpdate is
// null.
Console.WriteLine($"  (movement update stored apart: section {movementUpdate?.MovementUpdate?.SectionLetters} from round {movementUpdate?.MovementUpdate?.FromRound})");

// 2. The player-name database (a SQLite file standing in for the Access file).
string playerFile = Path.Combine(folder, "players.db");
// Skipping an existing file keeps a rerun in the same folder from failing on CREATE TABLE or
// adding the rows twice.
if (!File.Exists(playerFile))
{
    using var connection = new SqliteConnection($"Data Source={playerFile}");
    connection.Execute("CREATE TABLE PlayerNameDatabase (strID TEXT, Name TEXT, ID INTEGER, LastUpdate DATETIME);");
    // Dapper runs the INSERT once per array element, binding each anonymous object's properties to
    // the @ parameters.
    connection.Execute("INSERT INTO PlayerNameDatabase VALUES (@strID, @Name, @ID, @LastUpdate);", new[]
    {
        new { strID = "1042", Name = "Ann Lee", ID = 1042, LastUpdate = "2026-01-05 10:00:00" },
        new { strID = "2077", Name = "Bob de Vries", ID = 2077, LastUpdate = "2026-02-01 09:30:00" }
    });
}
IExternalPlayerDataCommunication players = new ExternalPlayerDataBaseCommunicator(() => playerFile);
Console.WriteLine($"\nPlayers in {playerFile}:");
foreach (var player in players.GetPlayers())
    Console.WriteLine($"  {player.PlayerNumberId}: first name '{player.FirstName}', last name '{player.LastName}'");

// 3. Table SQL through the query builder.
var builder = new SqliteQueryBuilder();
Console.WriteLine("\nCreation SQL:");
// Each model gets the same builder and prints its CREATE statement.
foreach (ITableDefinition model in new ITableDefinition[] { new Event(builder), new Section(builder), new Bridgemate(builder) })
    Console.WriteLine($"  {model.CreationQuery()}");
