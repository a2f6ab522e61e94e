/*
 * Byte codes for battle requests: joining matchmaking, following the team and battle states (and
 * showing the hero looked at) up to the battle node, and saving battle results.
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
		ViewHero,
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
