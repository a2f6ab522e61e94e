/*
 * Message data holding a battle id, a node string, a host string and a token. Serialize passes the
 * four fields to the serializer in exactly that order, which is the layout both ends must share.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class AcceptBattleResponse : IDataStruct
	{
		public long battleId;
		public string battleNode;
		public string battleHost;
		public string token;
        
		public AcceptBattleResponse(){}
		
		public AcceptBattleResponse(long battleId, string battleNode, string battleHost, string token)
		{
			this.battleId = battleId;
			this.battleNode = battleNode;
			this.battleHost = battleHost;
			this.token = token;
		}
		
		public bool Serialize( IBinarySerializer dst )
		{
			dst.Add( ref battleId );
			dst.Add( ref battleNode );
			dst.Add( ref battleHost );
			dst.Add( ref token );
			return true;
		}
	}
}
