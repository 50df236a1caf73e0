// Stand-in for System.Data.OleDb.OleDbConnection: the Access engine that the connection string
// names runs on Windows only. This connection takes the same "Provider=...;Data Source=<path>"
// string and opens <path> as an existing SQLite file.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection : SqliteConnection
    {
        public OleDbConnection(string connectionString) : base(ToSqliteConnectionString(connectionString))
        {
        }

        private static string ToSqliteConnectionString(string oleDbConnectionString)
        {
            var oleDb = new DbConnectionStringBuilder { ConnectionString = oleDbConnectionString };
            return new SqliteConnectionStringBuilder
            {
                DataSource = (string)oleDb["Data Source"],
                Mode = SqliteOpenMode.ReadWrite
            }.ToString();
        }
    }
}
