/*
 * Key string for the unit-spawned trigger's target unit tag function.
 */
namespace Shared.Battle {
	public static class ScenarioTriggerUnitSpawnedConstants {
		public const string TARGET_UNIT_TAG_FUNC = "TargetUnitTagFunction";
	}
}
