/*
 * Typed collection of HandRecord models; both constructors defer to ModelList, one empty, one
 * seeded.
 */
using System.Collections.Generic;

namespace BellaLin.Bridgemate3.DapperGeneralSupport.Models
{
	public class HandRecordEntityList : ModelList<HandRecord>
	{
		public HandRecordEntityList() : base()
		{
		}

		public HandRecordEntityList(IEnumerable<HandRecord> handrecords) : base(handrecords)
		{
		}
	}
}
