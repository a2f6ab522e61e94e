/*
 * The changing part of an effect object, on top of IVisualObjectUpdate. It adds nothing yet: an
 * effect's changes are read through IFxObject.
 */
namespace Shared.Battle {
	public interface IFxlObjectUpdate : IVisualObjectBase, IVisualObjectUpdate {
	}
}
