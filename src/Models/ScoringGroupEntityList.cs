/*
 * Typed collection of scoring groups, created empty or filled from an existing sequence.
 */
using System.Collections.Generic;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class ScoringGroupEntityList : ModelList<ScoringGroup>
    {
        public ScoringGroupEntityList() { }

        public ScoringGroupEntityList(IEnumerable<ScoringGroup> scoringGroups) : base(scoringGroups)
        {
        }
    }

}
