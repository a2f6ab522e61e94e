/*
 * Payload with no fields: Serialize adds nothing and returns true.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class Empty : IDataStruct
	{
		public Empty(){}
		
		public bool Serialize( IBinarySerializer dst )
		{
			return true;
		}
	}
}
