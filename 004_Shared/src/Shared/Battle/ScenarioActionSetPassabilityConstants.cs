/*
 * Key strings for the set-passability action: conditional area id, passable flag, team mask and
 * passable mask.
 */
namespace Shared.Battle {
	public static class ScenarioActionSetPassabilityConstants {
		public const string CONDITIONAL_AREA_ID = "ConditionalAreaID";
		public const string PASSABLE = "Passable";
		public const string TEAM_MASK = "TeamMask";
		public const string PASSABLE_MASK = "PassableMask";
	}
}
