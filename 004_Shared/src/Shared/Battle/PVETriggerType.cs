/*
 * Scenario trigger kinds, with Timer at 0 and the rest numbered in order.
 */
namespace Shared.Battle {
	public enum PVETriggerType {
		Timer = 0,
		UnitDeath,

		AreaReached,

		DialogEnded,
		PVPBattleEnd,

		StatusAdded,

		SpawnerActivated,
		UnitSpawned,

		ElementHighlightEnded,
	}
}
