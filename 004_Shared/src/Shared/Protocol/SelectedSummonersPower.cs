/*
 * Pairs a player id with a chosen spell id, serialized as the long followed by the short.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class SelectedSummonersPower : IDataStruct
	{
		public long playerId;
		public short spellId;

		public SelectedSummonersPower() { }

		public SelectedSummonersPower( long playerId, short spellId )
		{
			this.playerId = playerId;
			this.spellId = spellId;
		}

		public bool Serialize( IBinarySerializer dst )
		{
			dst.Add( ref playerId );
			dst.Add( ref spellId );
			return true;
		}
	}
}
