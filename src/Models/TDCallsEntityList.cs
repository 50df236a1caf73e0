/*
 * Typed collection of TD calls, created empty or filled from an existing sequence.
 */
using System.Collections.Generic;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
    public class TDCallsEntityList :ModelList<TDCall>
    {
        public TDCallsEntityList()
        {

        }

        public TDCallsEntityList(IEnumerable<TDCall> tdCalls) : base(tdCalls)
        {
        }
    }
    
}
