/*
 * A battle result that also carries a list of statistics events.
 */
using System.Collections.Generic;
using BaseStatisticsEvent = SharedCode.Shared.Statistics.Events.BasicStatisticEvent;

namespace Shared.Meta
{
	public class AsyncBattleResult : BattleResult
	{
		public List<BaseStatisticsEvent> statEvents;
	}
}
