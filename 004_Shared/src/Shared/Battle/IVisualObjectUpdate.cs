/*
 * The changing part of a visual object: whether it changed since the view was last told.
 */
namespace Shared.Battle {
	public interface IVisualObjectUpdate : IVisualObjectBase {
		bool IsChanged { get; }
	}
}
