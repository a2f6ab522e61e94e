/*
 * Stand-in for the game's statistics service (the analytics backend the client reports events
 * to), not the service: built into the game (Client.csproj), as it implements the game's
 * interfaces. No analytics server is reachable here: each event the client sends is written to
 * the log with its type and the extra data flags asked for; metrics and telemetry likewise; time
 * tracking is measured. Only the common channel is used by the built code; the other channels are
 * none.
 */
using System;
using System.Collections.Generic;
using Client.CoreLoop;
using IO.Swagger.Model;
using Telemetry;

namespace Services.Statistic
{
    public class StatisticProvider : IStatisticProvider, ICommonStatistics
    {
        private readonly Dictionary<string, DateTime> mTimeTracking = new Dictionary<string, DateTime>();

        public IUIStatistic UiStatistic { get { return null; } }
        public IPromoCodeActivation PromoCodeActivation { get { return null; } }
        public ICommonStatistics CommonStatistic { get { return this; } }
        public IBattleStatistic BattleStatistic { get { return null; } }
        public IFacebookStatistic Facebook { get { return null; } }
        public ISocialNetworkStatistic SocialNetworkStatistic { get { return null; } }
        public IAssetStatistic Assets { get { return null; } }
        public IMetaStatistic Meta { get { return null; } }
        public IMatchMakerStatistic MatchMaker { get { return null; } }
        public ITutorialStatistic Tutorial { get { return null; } }

        public void Start()
        {
        }

        public IPlayerInfoProvider PlayerInfoProvider { get { return null; } }
        public IFacebookEventsProvider FacebookEventsProvider { get { return null; } }

        public void OnApplicationPause(bool value)
        {
        }

        public void SendEvent(ClientEvent clientEvent, StatisticExtraDataFlags flags = StatisticExtraDataFlags.None)
        {
            Log.i("Statistics: {0} ({1})", clientEvent.GetType().Name, flags);
        }

        public void SendTelemetry(TelemetryKey key, TelemetryData data)
        {
            Log.i("Statistics: telemetry {0}", key);
        }

        public void AddMetric(string metricId)
        {
            Log.i("Statistics: metric {0}", metricId);
        }

        public void PushTimeTracking(string evt)
        {
            mTimeTracking[evt] = DateTime.UtcNow;
        }

        public long PopTimeTracking(string evt)
        {
            DateTime start;
            if (!mTimeTracking.TryGetValue(evt, out start))
                return 0;
            mTimeTracking.Remove(evt);
            return (long)(DateTime.UtcNow - start).TotalMilliseconds;
        }

        public void AccountDeleted(long playerId)
        {
            Log.i("Statistics: account {0} deleted", playerId);
        }

        public void RegisterAccountCompleted(long playerId)
        {
            Log.i("Statistics: account {0} made", playerId);
        }

        public void RegisterAccountFailed()
        {
            Log.i("Statistics: no account made");
        }

        public void RestartForNewAccount()
        {
        }

        public void LoginAccountCompleted(long playerId)
        {
            Log.i("Statistics: account {0} logged in", playerId);
        }
    }
}
