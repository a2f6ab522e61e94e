/*
 * Exposes a unit's class as a UnitClassValue.
 */
using Shared.Battle;

namespace Shared.Battle.Components {
	public interface IUnitClassTypeComponent {
		UnitClassValue ClassType { get; }
	}
}
