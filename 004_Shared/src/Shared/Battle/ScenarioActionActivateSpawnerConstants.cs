/*
 * Key strings for the activate-spawner action: spawner id and activate flag.
 */
namespace Shared.Battle {
	public static class ScenarioActionActivateSpawnerConstants {
		public const string SPAWNER_ID = "SpawnerID";
		public const string ACTIVATE = "Activate";
	}
}
