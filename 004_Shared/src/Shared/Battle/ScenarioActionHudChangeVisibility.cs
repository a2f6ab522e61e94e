/*
 * Key strings for the HUD visibility action: element id and activate flag.
 */
namespace Shared.Battle {
	public static class ScenarioActionHudChangeVisibility {
		public const string ELEMENT_ID = "ElementID";
		public const string ACTIVATE = "Activate";
	}
}
