/*
 * Typed collection of sections, created empty or filled from an existing sequence.
 */
using System.Collections.Generic;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class SectionEntityList : ModelList<Section>
    {
        public SectionEntityList() { }

        public SectionEntityList(IEnumerable<Section> sections) : base(sections)
        {
        }
    }

}
