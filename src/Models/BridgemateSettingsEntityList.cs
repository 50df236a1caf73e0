/*
 * Typed list of BridgemateSetting models, created empty or from an existing sequence, with all
 * behaviour coming from ModelList.
 */
using System.Collections.Generic;
using BellaLin.Framework.Net5;
using BellaLin.Framework.Net5.Extensions;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class BridgemateSettingsEntityList : ModelList<BridgemateSetting>
    {
        public BridgemateSettingsEntityList()
        {
        }

        public BridgemateSettingsEntityList(IEnumerable<BridgemateSetting> bridgemateSettings) : base(bridgemateSettings)
        {
        }
    }
}
