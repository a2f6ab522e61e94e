using Geom2d;

namespace Shared.Battle {
	//Circle geometry information
	public interface ICircleLogicGeometryUpdate : ILogicInfoUpdate,  ILogicGeometryUpdate {
		Circle Circle { get; }
	}

	//Rect geometry information
	public interface IRectLogicGeometryUpdate : ILogicInfoUpdate, ILogicGeometryUpdate {
		Quad Quad { get; }
	}

	// CircleSector geometry information 
	public interface ICircleSectorLogicGeometryUpdate : ILogicInfoUpdate, ILogicGeometryUpdate {
		CircleSector Sector { get; }
	}
}
