/*
 * Key string for the end-battle action's result parameter.
 */
namespace Shared.Battle {
	public static class ScenarioActionEndBattleConstants {
		public const string RESULT = "Result";
	}
}
