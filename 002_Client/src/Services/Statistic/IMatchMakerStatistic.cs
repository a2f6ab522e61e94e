/*
 * Reports matchmaking start with basket type and average wait, its end, and whether a found match
 * was accepted.
 */
using Shared.Meta;
using Shared.Protocol;

namespace Services.Statistic
{
    public interface IMatchMakerStatistic
    {
        void BeginMatchmaking(BattleType battleType, MatchMakerBasketType basketType, long avgTime);
        void EndMatchmaking(BattleType battleType);
        void AcceptMatch(BattleType battleType, bool status, long battleId);
    }
}
