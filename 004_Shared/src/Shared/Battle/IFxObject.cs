using static Shared.Battle.Common;

namespace Shared.Battle {
	// FX - visual effect for simple vfx
	public interface IFxObject : IVisualObjectBase, IVisualObject, IVisualObjectUpdate, IFxlObjectUpdate {
		IFxObjectResData EffectData { get; }
		float DirectionToCaster { get; }
	}
}
