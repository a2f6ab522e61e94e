/*
 * General statistics surface: exposes player info and Facebook event providers, forwards client
 * events and telemetry, records metrics, and logs account events such as registration, login,
 * deletion and restart. Time tracking is a push and pop pair keyed by the same event string, and
 * the pop returns a long.
 */
using Client.CoreLoop;
using IO.Swagger.Model;
using Shared.CommonData;
using Shared.Meta;
using Shared.Protocol.Rewards;
using Telemetry;

namespace Services.Statistic
{
    public interface ICommonStatistics
    {
        IPlayerInfoProvider    PlayerInfoProvider    { get; }
        IFacebookEventsProvider FacebookEventsProvider { get; }

        void OnApplicationPause(bool value);
        void SendEvent(ClientEvent clientEvent, StatisticExtraDataFlags flags = StatisticExtraDataFlags.None);
        void SendTelemetry(TelemetryKey key, TelemetryData data);
        void AddMetric(string metricId);

        void PushTimeTracking(string evt);
        long PopTimeTracking(string evt);

        void AccountDeleted(long playerId);
        void RegisterAccountCompleted(long playerId);
        void RegisterAccountFailed();
        void RestartForNewAccount();
        void LoginAccountCompleted(long playerId);
    }
}
