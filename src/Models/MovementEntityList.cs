/*
 * Typed ModelList of Movement, created empty or seeded from any sequence of movements.
 */
using System.Collections.Generic;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class MovementEntityList : ModelList<Movement>
    {
        public MovementEntityList()
        {

        }

        public MovementEntityList(IEnumerable<Movement> movements) : base(movements)
        {

        }
    }
}
