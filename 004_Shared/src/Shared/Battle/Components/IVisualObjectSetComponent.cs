/*
 * The effects and UI actors shown on a unit, as a component.
 */
namespace Shared.Battle.Components {
	public interface IVisualObjectSetComponent {
		int ActiveCount { get; }
	}
}
