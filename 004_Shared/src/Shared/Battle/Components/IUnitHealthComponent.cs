/*
 * Exposes a unit's maximum health, current health and shield as integers.
 */
using Shared.Battle;
using Shared.CommonData;

namespace Shared.Battle.Components {
	public interface IUnitHealthComponent {
		int MaxHealth { get; }
		int Health { get; }
		int Shield { get; }
	}
}
