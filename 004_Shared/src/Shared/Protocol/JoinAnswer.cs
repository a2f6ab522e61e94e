/*
 * Matchmaking answer holding the teams, the battle id, the battle type and a confirm time.
 */
using Shared.Battle;
using Shared.BinarySerializer;


namespace Shared.Protocol
{
		public class JoinAnswer : IDataStruct
		{
				public BattleTeam[] teams;
				public long battleId;
				public BattleScriptType battleType;
				public long confirmTime;


				public JoinAnswer()
				{ }


				public JoinAnswer(BattleScriptType battleType, long battleId, BattleTeam[] teams, long confirmTime)
				{
						this.battleType = battleType;
						this.battleId = battleId;
						this.teams = teams;
						this.confirmTime = confirmTime;
				}


				/// <summary>
				/// The serialized order is teams, battle id, type as one byte, then confirm time,
				/// which differs from the constructor's parameter order.
				/// </summary>
				public bool Serialize(IBinarySerializer dst)
				{
						dst.Add(ref teams);
						dst.Add(ref battleId);
						byte tmpByte = (byte)battleType;
						dst.Add(ref tmpByte);
						battleType = (BattleScriptType)tmpByte;
						dst.Add(ref confirmTime);
						return true;
				}
		}
}
