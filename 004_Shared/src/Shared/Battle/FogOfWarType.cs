/*
 * Two fog-of-war modes: DistanceAndBrush is 0 and BrushOnly is 1.
 */
namespace Shared.Battle
{
	public enum FogOfWarType
	{
		DistanceAndBrush,
		BrushOnly
	}
}
