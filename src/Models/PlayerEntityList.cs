/*
 * Typed ModelList of Player, created empty or from an existing sequence of players.
 */
using System.Collections.Generic;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class PlayerEntityList : ModelList<Player>
    {
        public PlayerEntityList() : base()
        {
        }

        public PlayerEntityList(IEnumerable<Player> players) : base(players)
        {

        }

    }
}
