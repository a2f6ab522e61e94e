/*
 * Key strings for the return-camera action: duration, spelled "dURATION", and hold world.
 */
using Geom2d;


namespace Shared.Battle {
	public static class ScenarioActionReturnCameraToPlayerConstants {
		public const string DURATION = "dURATION";
		public const string HOLD_WORLD = "HoldWorld";
	}
}
