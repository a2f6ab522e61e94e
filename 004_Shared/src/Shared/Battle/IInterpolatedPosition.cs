using Geom2d;

namespace Shared.Battle {
	public interface IInterpolatedPosition {
		Vector InterpolatedPosition { get; }
		Vector InterpolatedDirection { get; }
		Vector InterpolatedSpeed { get; }

		DeltaTime InterpolationLag { get; }
	}
}
