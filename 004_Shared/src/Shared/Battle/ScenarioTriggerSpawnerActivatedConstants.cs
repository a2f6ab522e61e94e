/*
 * Key string naming the spawner whose activation this trigger watches.
 */
namespace Shared.Battle {
	public static class ScenarioTriggerSpawnerActivatedConstants {
		public const string SPAWNER_ID = "SpawnerId";
	}
}
