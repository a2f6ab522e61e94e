/*
 * Request to join a battle at a location, with a matchNow flag. The location is serialized as one
 * byte, followed by the flag.
 */
using Shared.Battle;
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class JoinBattleRequest : IDataStruct
	{
		public BattleScriptType locationId;
		public bool matchNow;
		
		public JoinBattleRequest(){}
		
		public JoinBattleRequest(BattleScriptType locationId, bool matchNow)
		{
			this.locationId = locationId;
			this.matchNow = matchNow;
		}

		public bool Serialize( IBinarySerializer dst )
		{
			byte tmpByte = (byte)locationId;
			dst.Add( ref tmpByte );
			locationId = (BattleScriptType)tmpByte;
			
			dst.Add( ref matchNow );
			return true;
		}

		/// <summary>
		/// Accepts locations from R101 up to, but not including, max, by enum value order.
		/// </summary>
		public bool validate()
		{
			return locationId >= BattleScriptType.R101 & locationId < BattleScriptType.max;
		}
	}
}
