/*
 * The ability set of a unit as a component: reported to the view when a slot changes.
 */
namespace Shared.Battle.Components {
	public interface IAbilitySetComponent : IAbilitySet {
	}
}
