/*
 * Reads players from an Access PlayerNameDatabase table through Dapper and turns each row into a
 * PlayerModel, splitting the stored name with AssignFirstAndLastNames. Every call opens a fresh
 * connection from the path delegate and clears ImportErrors first. On any exception it logs to
 * both the debug and error logs, records the message, and returns null or an empty list instead of
 * throwing.
 */
using System.Collections.Generic;
using BellaLin.Bridgemate3.Infrastructure.Models;
using BellaLin.Framework.Net5.Interfaces;
using BellaLin.Framework.Net5.Logging;

using Dapper;

using System;
using System.Linq;

using System.Data.OleDb;

namespace BellaLin.Bridgemate3.DapperGeneralSupport
{
    public class ExternalPlayerDataBaseCommunicator : IExternalPlayerDataCommunication
    {
        /// <summary>
        /// Invoked on every GetConnection call, so a changed path takes effect on the next query.
        /// </summary>
        private readonly Func<string> _getExternalPlayerDataFilePath;
        private static readonly ILoggingService DebugLogger = LoggingProvider.GetLogger("DebugLogger");
        private static readonly ILoggingService ErrorLogger = LoggingProvider.GetLogger("ErrorLogger");
        private static readonly ILoggingService CompositeErrorLogger =
            new CompositeLogger(DebugLogger, ErrorLogger);

        public ExternalPlayerDataBaseCommunicator(Func<string> getExternalPlayerDataFilePath)
        {
            _getExternalPlayerDataFilePath = getExternalPlayerDataFilePath;
            ImportErrors = new List<string>();
        }
        protected OleDbConnection GetConnection()
        {
            return DapperGeneralSupportModule.GetConnection(_getExternalPlayerDataFilePath.Invoke());
        }
        PlayerModel IExternalPlayerDataCommunication.GetPlayer(int playerID)
        {
            try
            {
                // Because of this, ImportErrors holds only the failures of the latest call.
                ImportErrors.Clear();
                using (var connection = GetConnection())
                {
                    string sql = "Select * from [PlayerNameDatabase] Where strID=@strID";
                    // The integer id is bound to @strID and matched against the strID column; only
                    // the first matching row is used.
                    PlayerNameDatabase p = connection.QueryFirstOrDefault<PlayerNameDatabase>(sql, new { strID = playerID });
                    if (p is null)
                    {
                        CompositeErrorLogger.Warn($"Player with ID {playerID} not found.");
                        // A player that is not found returns null and leaves ImportErrors empty.
                        // An exception also returns null, but it records its message there.
                        return null;
                    }
                    var model = new PlayerModel
                    {

                        PlayerNumberId = p.ID.ToString()
                    };
                    model.AssignFirstAndLastNames(p.Name);
                    return model;
                }
            }
            catch (Exception ex)
            {
                CompositeErrorLogger.Error(ex);
                ImportErrors.Add(ex.Message);
                return null;
            }
        }
        public List<string> ImportErrors { get; private set; }
        List<PlayerModel> IExternalPlayerDataCommunication.GetPlayers()
        {
            try
            {
                ImportErrors.Clear();
                using (var connection = GetConnection())
                {
                    string sql = "Select * from [PlayerNameDatabase]";
                    // This ToList runs the query, and the outer ToList builds all the models,
                    // before the using block disposes the connection.
                    var results = connection.Query<PlayerNameDatabase>(sql).ToList();

                    return results.Select(r =>
                    {
                        var model = new PlayerModel
                        {
                            PlayerNumberId = r.ID.ToString(),
                        };
                        model.AssignFirstAndLastNames(r.Name);
                        return model;
                    }).ToList();
                }

            }
            catch (Exception err)
            {
                CompositeErrorLogger.Error(err);
                ImportErrors.Add(err.Message);
                // An empty list together with a non-empty ImportErrors marks a failure rather than
                // an empty table.
                return new List<PlayerModel>();
            }
        }
}
}
