/*
 * A battle result that also carries a list of statistics events.
 */
using System.Collections.Generic;
using Shared.Battle.Common;

namespace Shared.Meta
{
	public class AsyncBattleResult : BattleResult
	{
		public List<BaseStatisticsEvent> statEvents;
	}
}
