/*
 * Typed ModelList of Participation that Movement uses for its children, created empty or seeded
 * from a filtered sequence.
 */
using System.Collections.Generic;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class ParticipationsEntityList : ModelList<Participation>
    {
        public ParticipationsEntityList() : base()
        {
        }

        public ParticipationsEntityList(IEnumerable<Participation> participations) : base(participations)
        {
        }

    }
}
