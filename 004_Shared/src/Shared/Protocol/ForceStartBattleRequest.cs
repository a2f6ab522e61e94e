/*
 * Wraps a JoinBattleRequest and serializes it as one nested structure.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class ForceStartBattleRequest : IDataStruct
	{
		public JoinBattleRequest data;
		
		public ForceStartBattleRequest(){}

		public bool Serialize( IBinarySerializer dst )
		{
			dst.Add( ref data );
			return true;
		}
	}
}
