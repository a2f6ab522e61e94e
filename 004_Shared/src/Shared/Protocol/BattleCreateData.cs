/*
 * Describes a battle to be created: its teams, location, the node to notify and the matchmaking
 * basket. Serialize sends the teams, then the location as one byte, then the node id, then the
 * basket as one byte.
 */
using Shared.Battle;
using Shared.BinarySerializer;


namespace Shared.Protocol
{
	public class BattleCreateData : IDataStruct
	{
		public BattleTeam[] teams;
		public BattleScriptType location;
		public long notifyNodeId;
		public MatchMakerBasketType basket;
		
		public BattleCreateData()
		{
		}

		public BattleCreateData( BattleTeam[] teams, BattleScriptType location, long notifyNodeId, MatchMakerBasketType basket)
		{
			this.teams = teams;
			this.location = location;
			this.notifyNodeId = notifyNodeId;
			this.basket = basket;
		}

		public bool Serialize( IBinarySerializer dst )
		{
			dst.Add( ref teams );
			// Enums travel as a single byte, and if the serializer changes tmpByte through the
			// ref, the cast back copies that value into the field.
			byte tmpByte = (byte)location;
			dst.Add( ref tmpByte );
			location = (BattleScriptType)tmpByte;
			dst.Add( ref notifyNodeId );

			tmpByte = (byte)basket;
			dst.Add(ref tmpByte);
			basket = (MatchMakerBasketType)tmpByte;
			return true;
		}
	}
}
