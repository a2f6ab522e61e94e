/*
 * Key string for the text of the log-message action.
 */
namespace Shared.Battle {
	public static class ScenarioActionLogMessageConstants {
		public const string MESSAGE_TEXT = "MessageText";
	}
}
