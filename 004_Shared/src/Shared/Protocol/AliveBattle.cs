/*
 * Pairs a battle id with a node id, and Serialize hands both longs to the serializer with the
 * battle id first.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class AliveBattle : IDataStruct
	{
		public long battleId;
		public long nodeId;

		public AliveBattle()
		{ }

		public AliveBattle( long battleId, long nodeId )
		{
			this.battleId = battleId;
			this.nodeId = nodeId;
		}

		public bool Serialize( IBinarySerializer dst )
		{
			dst.Add( ref battleId );
			dst.Add( ref nodeId );
			return true;
		}
	}
}
