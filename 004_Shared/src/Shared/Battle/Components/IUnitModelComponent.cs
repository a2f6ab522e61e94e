/*
 * The model a unit shows: its description and skin, which a polymorph changes.
 */
namespace Shared.Battle.Components {
	public interface IUnitModelComponent {
		short DescriptionId { get; }
		short SkinId { get; }
	}
}
