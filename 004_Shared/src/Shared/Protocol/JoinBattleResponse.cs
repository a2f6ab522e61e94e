/*
 * Carries a single bool res as the answer to a join battle request.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class JoinBattleResponse : IDataStruct
	{
		public bool res;
		
		public JoinBattleResponse(){}


		public bool Serialize( IBinarySerializer dst )
		{
			dst.Add( ref res );
			return true;
		}
	}
}
