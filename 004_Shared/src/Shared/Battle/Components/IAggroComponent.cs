using System;
using System.Collections.Generic;

namespace Shared.Battle.Components {
	public interface IAggroComponent {
		/// <summary>
		/// Radius of target ao
		/// </summary>
		Single Radius { get; }

		/// <summary>
		/// Visible units in ao
		/// </summary>
		HashSet<ID<IEntity>> VisibleUnits { get; }

		/// <summary>
		/// Possible target list
		/// </summary>
		HashSet<ID<IEntity>> PossibleTargets { get; }

		/// <summary>
		/// Computed current target
		/// </summary>
		ID<IEntity> CurrentTarget { get; }
	}
}
