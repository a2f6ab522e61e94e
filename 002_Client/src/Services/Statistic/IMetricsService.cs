/*
 * Metrics backend contract: configured from GameConfig through Init, told of app pause and resume,
 * user registration and login, and metric events with value and level.
 */
using Shared.CommonData;
using Client.CoreLoop;

namespace Services.Statistic
{
    public interface IMetricsService
    {
        void Init(GameConfig cfg);

        void OnApplicationResume();
        void OnApplicationPause();

        void RegisterUser(long playerId);
        void LoginUser(long playerId);
        void AddMetric(string metricId, int value, int level);
    }
}
