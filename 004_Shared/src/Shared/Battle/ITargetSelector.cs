using System.Collections.Generic;
using Geom2d;
using static Shared.Battle.Common;

namespace Shared.Battle {
	/// <summary>
	/// A target selector: its universal target, the units in that target, world and local
	/// positions, direction, and selector data.
	/// </summary>
	public interface ITargetSelector {
		UniversalTarget GetTarget();

		//Unit in current target
		System.Collections.Generic.IEnumerable<IUnit> SelectedUnits();

		Geom2d.Vector Position { get; }
		Geom2d.Vector LocalPosition { get; }
		Geom2d.Vector Direction { get; }

		ITargetSelectorData Data { get; }
	}
}
