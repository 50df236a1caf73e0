/*
 * Declares a contract for reading one player by ID or all players, and for exposing the import
 * error messages collected along the way.
 */
using System.Collections.Generic;

using BellaLin.Bridgemate3.Infrastructure.Models;

namespace BellaLin.Bridgemate3.DapperGeneralSupport
{
    public interface IExternalPlayerDataCommunication
    {
        PlayerModel GetPlayer(int playerID);
        List<PlayerModel> GetPlayers();
        List<string> ImportErrors { get; }
    }

}
