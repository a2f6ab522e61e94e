/*
 * Exposes the entity a unit's auto-attack is aimed at.
 */
using Shared.Battle;
using Shared.CommonData;

namespace Shared.Battle.Components {
	public interface IAutoattackAimComponent {
		ID<IEntity> AutoTarget { get; }
	}
}
