/*
 * Battle statistics that combine quality and funnel reporting with battle start and post-battle
 * survey rating events.
 */
using Shared.Meta;
using Shared.Protocol;
using Shared.Protocol.Rewards;

namespace Services.Statistic
{
    public interface IBattleStatistic : IBattleQualityStatistic, IFunnelStatistic
    {
        void BeginBattle(BattleType type);
        void BattleSurvey(int rating, string answer, long battleID);
    }
}
