/*
 * Byte codes for battle requests: joining matchmaking and following the team and battle states up
 * to the battle node, and saving battle results.
 */
namespace MetaGame
{
	public enum BattleSubCommand : byte
	{
		Undefined,
		JoinBattle,
		CreateTeam,
		AcceptTeam,
		CheckTeam,
		CheckBattleBeginning,
		GetBattleState,
		GetBattleNode,
		StartBattle,
		SaveBattleResult,
		SaveAsyncPvpBattleResult,
		SaveAsyncPveBattleResult,
		max
	}
}
