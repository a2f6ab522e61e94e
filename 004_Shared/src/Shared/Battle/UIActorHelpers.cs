using static Shared.Battle.Common;

namespace Shared.Battle {
	// UI Actor object, which always can change his effect, because of they don't have any effect information

	public interface IUIObject : IVisualObjectBase, IVisualObject, IVisualObjectUpdate, IUIObjectUpdate {
		UIEffectType EffectType { get; }
		IUIObjectResData EffectData { get; }

		byte MaxCount { get; }
	}

	public interface IUIObjectUpdate : IVisualObjectBase, IVisualObjectUpdate {
		Time LiveTillTime { get; }

		byte Count { get; }
	}
}
