/*
 * A path between two targets: position at a progress value, and total length.
 */
using Geom2d;
using Shared.CommonData;

namespace Shared.Battle {
	public interface ITrajectory {
		Vector Position(IWorldView world, float progress);
		float Length(IWorldView world);

		UniversalTarget From { get;  }
		UniversalTarget To { get; }
	}
}
