/*
 * Key string for the timer trigger's activation time.
 */
namespace Shared.Battle {
	public static class ScenarioTriggerTimerConstants {
		public const string ACTIVATION_TIME = "ACTIVATION_TIME";
	}
}
