/*
 * Battle outcome: Win is 0 and Lose is 1.
 */
namespace Shared.Battle {
	public enum EndBattleResult {
		Win,
		Lose,
	}
}
