using System;
using System.Text;
using Rune = Shared.Common.Rune;

namespace Shared.Battle {
	public interface IWorldView {
		ID<LogicTick> TickId { get; }
		TimeSpan TickSpan { get; }
		Time TickStart { get; }
		Time TickEnd { get; }
		Time ServerTime { get; }

		Shared.Common.Descriptions Descriptions { get; }
		Shared.Common.ISummonersPowerDescriptions SummonersPower { get; }

		MissionConstants MissionConstants { get; }

		IDashboard Dashboard { get; }

		IUnit FindUnit(ID<IEntity> id);
		IDispatch FindDispatch(ID<IEntity> id);

		Shared.Common.UnitRespawnTimes RespawnTimes { get; }
	}
}
