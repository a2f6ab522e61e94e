/*
 * Where an entity is and which way it faces, as the view reads it.
 */
using Geom2d;

namespace Shared.Battle.Components {
	public interface IPositionComponent {
		Vector Position { get; }
		Rotation Rotation { get; }
	}
}
