using Shared.Battle;
using Shared.Common;

namespace Shared.Battle.Components {
	public interface IAutoattackAimComponent {
		ID<IEntity> AutoTarget { get; }
	}
}
