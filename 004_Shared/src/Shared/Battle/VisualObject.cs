using Geom2d;
using Geom3d;

namespace Shared.Battle {
	// World base object
	public interface IVisualObjectBase {
		ID<IVisualObject> Id { get; }

		Common.VisualType ObjectType { get; }
	}

	// World object which has Owner (for global timer)
	public interface IVisualObject : IVisualObjectBase {
		ID<IEntity> Owner { get; }
	}
}
