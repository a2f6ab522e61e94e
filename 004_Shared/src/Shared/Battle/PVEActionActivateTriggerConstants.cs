/*
 * Parameter key strings for the activate-trigger action: trigger id and value.
 */
namespace Shared.Battle {
	public static class PVEActionActivateTriggerConstants {
		public const string TRIGGER_ID = "TriggerID";
		public const string VALUE = "Value";
	}
}
