/*
 * Adds the battle id, battle type, chosen hero and team to the player data of the base event. The
 * last three constructor arguments go straight to the base constructor, so the device info is
 * still left null.
 */
using Shared;
using SharedCode.Shared.Statistics.Attributes;

namespace SharedCode.Shared.Statistics.Events
{
    public abstract class BattleStatisticEvent : BasicStatisticEvent
    {
        protected BattleStatisticEvent(long battleId, BattleType battleType, int heroId, int teamId, long playerId, string playerName, int sessionOrderId) 
            : base(playerId, playerName, sessionOrderId)
        {
            BattleId = battleId;
            BattleType = battleType;
            HeroId = heroId;
            TeamId = teamId;
        }

        [StatisticsDataItem()]
        public long BattleId { get; private set; }
        [StatisticsDataItem()]
        public BattleType BattleType { get; private set; }
        [StatisticsDataItem()]
        public int HeroId { get; private set; }
        [StatisticsDataItem()]
        public int TeamId { get; private set; }
    }
}
