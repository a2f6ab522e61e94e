/*
 * How fast a unit moves and attacks, as the view reads it for its animations.
 */
namespace Shared.Battle.Components {
	public interface IUnitSpeedComponent {
		float Speed { get; }
		float AttackSpeed { get; }
	}
}
