/*
 * Sends the begin and end analytics events for changing a summoner power. The duration comes from
 * a timer started in BeginSpChange and read in EndSpChange, both keyed by the end event's name.
 * BeginSpChange must therefore run before EndSpChange for each change. Both events carry the
 * player id, player name and session order id.
 */
using System.Collections.Generic;
using Shared.Common;
using Shared.Meta;

namespace Services.Statistic
{
	internal class SummonersPowerStat : BaseStatisticImpl, ISpStatistic
	{
		private const string BEGIN_EVT = "beginChangeSummonersPowers";
		private const string END_EVT = "endChangeSummonersPowers";

		public SummonersPowerStat(ICommonStatistic statistic)
			: base(statistic)
		{
		}

		void ISpStatistic.BeginSpChange(BattleType type, long battleId, short heroId)
		{
			mStatistic.PushTimeTracking(END_EVT);
			mStatistic.SendEvent(BEGIN_EVT, new Dictionary<string, object>
			{
				{ "battleType", type.ToString() },
				{ "battleId", battleId },
				{ "heroId", heroId },
			},
			StatisticExtraDataFlags.PlayerId | StatisticExtraDataFlags.PlayerName | StatisticExtraDataFlags.SessionOrderId);
		}

		void ISpStatistic.EndSpChange(BattleType type, long battleId, short heroId, bool status, ISummonersPower sp)
		{
			// The popped time becomes durationMs.
			var durationMs = mStatistic.PopTimeTracking(END_EVT);
			mStatistic.SendEvent(END_EVT, new Dictionary<string, object>
			{
				{ "battleType", type.ToString() },
				{ "battleId", battleId },
				{ "heroId", heroId },
				{ "durationMs", durationMs },
				{ "status", status },
				{ "summonersPower", sp.Tag + ":" + I2.Loc.ScriptLocalization.Get(sp.Name) },
			},
			StatisticExtraDataFlags.PlayerId | StatisticExtraDataFlags.PlayerName | StatisticExtraDataFlags.SessionOrderId);
		}
	}
}
