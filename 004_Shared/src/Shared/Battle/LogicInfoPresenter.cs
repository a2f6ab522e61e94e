using System;
using Shared.CommonData;

namespace Shared.Battle {
	// ILogicInfo visualizer (on Client/Editor)
	public interface ILogicInfoPresenterProxy {
		ILogicInfoPresenter Presenter { get; }

		bool IsEnabled { get; }
	}

	public interface ILogicInfoPresenter {
		// Add Logic Visualizer
		void AddLogicVisualizer(ILogicInfo logic);

		// Update some property
		void UpdateLogicVisualizer(ILogicInfoUpdate update);

		// Remove Logic Visualizer
		void RemoveLogicVisualizer(ID<ILogicInfo> id);
	}

	// Common descriptors for logic updates (geometry update (because of collision system) and effect update
	public enum LogicInfoType : byte {
		Unknown = 0,

		RectGeometry,
		CircleGeometry,
		CircleSectorGeometry,
	}

	//logicInfo update (for geometry there is geometry updates
	public interface ILogicInfoUpdate {
		// Object Id
		ID<ILogicInfo> Id { get; }
		LogicInfoType InfoType { get; }
	}
}
