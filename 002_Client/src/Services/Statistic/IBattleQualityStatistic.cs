/*
 * Reports per-battle frame rate quality keyed by battle id; PvP reports also carry minimum,
 * maximum and average ping beside the FPS figures.
 */
using Shared.Meta;
using Shared.Protocol;

namespace Services.Statistic
{
    public interface IBattleQualityStatistic
    {
        void SendPVEStatistics(long battleId, BattleType type, int minFPS, int maxFPS, float avgFps);
        void SendPVPStatistics(long battleId, BattleType type, int minFPS, int maxFPS, float avgFps, int minPing, int maxPing, int avgPing);
    }
}
