/*
 * Views of an entity's interpolated pose: future, nice, uncorrected and last decoded approved,
 * each written to an out position and rotation. It also gives interpolated speed, current and
 * target lag, and view time.
 */
using Geom2d;

namespace Shared.Battle {
	public interface IInterpolatedPosition {
		bool HasPrediction { get; }

		void GetFuturePosition(out Vector position, out Rotation direction);
		void GetNicePosition(out Vector position, out Rotation direction);
		void GetUncorrectedPosition(out Vector position, out Rotation direction);
		void GetLastDecodedApprovedPosition(out Vector position, out Rotation direction);

		Vector InterpolatedSpeed { get; }

		DeltaTime CurrentLag { get; }
		DeltaTime TargetLag { get; }

		Time ViewTime { get; }
	}
}
