using Geom2d;

namespace Shared.Battle {
	// Update all geometry information (For quad,...)
	public interface ILogicGeometryUpdate : ILogicInfoUpdate {
		//Center for rect, position for circle,...
		Vector Center { get; }
		//Direction
		Vector Direction { get; }
	}
}
