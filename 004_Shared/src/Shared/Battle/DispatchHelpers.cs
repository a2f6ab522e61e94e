/*
 * Base contracts for world objects. An entity carries its world, id, kind, position, direction,
 * interpolation and collision cache id. A dispatch adds effect data, from and to targets, a
 * progress value and a progress speed.
 */
using System;
using Geom2d;
using static Shared.Battle.Common;


namespace Shared.Battle {
	public enum EntityType : byte {
		Unit,
		Dispatch
	}

	// Base object
	public interface IEntity {
		WorldType InWorld { get; }

		ID<IEntity> Id { get; }

		EntityType EntityType { get; }

		Geom2d.Vector Position { get; }
		Geom2d.Rotation Direction { get; }

		IInterpolatedPosition Interpolation { get; }

		ID<IMovementUser> CollisionCacheId { get; }
	}

	// Base object
	public interface IDispatch : IEntity {
		IDispatchResData EffectData { get; }

		UniversalTarget From { get; }
		UniversalTarget To { get; }
		float Progress { get; }
		float ProgressSpeed { get; }
	}
}
