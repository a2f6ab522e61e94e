/*
 * Brackets a hero's summoner power change in a battle; the end call adds a status flag and the
 * power.
 */
using Shared.Common;
using Shared.Meta;

namespace Services.Statistic
{
    public interface ISpStatistic
    {
        void BeginSpChange(BattleType type, long battleId, short heroId);
        void EndSpChange(BattleType type, long battleId, short heroId, bool status, ISummonersPower sp);
    }
}
