/*
 * The parameters of a unit as a component: reported to the view when one changes.
 */
namespace Shared.Battle.Components {
	public interface IUnitParamSetComponent : IUnitParams {
	}
}
