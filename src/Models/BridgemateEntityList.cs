/*
 * Typed list of Bridgemate models, created empty or from any sequence of units.
 */
using System.Collections.Generic;
using BellaLin.Framework.Net5.Extensions;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class BridgemateEntityList : ModelList<Bridgemate>
    {
        public BridgemateEntityList()
        {
        }

        public BridgemateEntityList(IEnumerable<Bridgemate> bridgemates) : base(bridgemates)
        {
        }
    }

}
