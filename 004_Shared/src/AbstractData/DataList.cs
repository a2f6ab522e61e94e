/*
 * Fixes the generic list to TypedDataEntity items and forwards both constructors.
 */
using System.Collections.Generic;

namespace AbstractData
{
	public class DataList : DataList<TypedDataEntity>
	{
		public DataList() { }
		public DataList(IEnumerable<TypedDataEntity> collection) : base(collection) { }
	}
}
