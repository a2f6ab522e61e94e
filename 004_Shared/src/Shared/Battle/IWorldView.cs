/*
 * A read-only view of the battle world at one logic tick: tick id, span, start and end, server
 * time, descriptions, dashboard, respawn times, and lookup of units and dispatches by entity id.
 */
using System;
using System.Text;
using Rune = Shared.CommonData.Rune;

namespace Shared.Battle {
	public interface IWorldView {
		ID<LogicTick> TickId { get; }
		TimeSpan TickSpan { get; }
		Time TickStart { get; }
		Time TickEnd { get; }
		Time ServerTime { get; }

		Shared.CommonData.Descriptions Descriptions { get; }
		Shared.CommonData.IArtefactsDescriptions ArtefactsDescriptions { get; }

		IDashboard Dashboard { get; }

		IUnit FindUnit(ID<IEntity> id);
		IDispatch FindDispatch(ID<IEntity> id);

		Shared.CommonData.UnitRespawnTimes RespawnTimes { get; }
	}
}
