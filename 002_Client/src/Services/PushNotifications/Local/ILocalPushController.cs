/*
 * Reschedules local pushes by topic: common, daily rewards, rotation, spark researches and
 * leagues, which need the leagues data passed in. ReScheduleAll does all of them at once.
 */
using MetaGame;
using Shared;

namespace Services.PushNotifications.Local
{
    /// <summary>
    /// контроллер для генерации локальных пушей на бекграунде
    /// </summary>
    public interface ILocalPushController
    {
        void ReScheduleCommon();
        void ReScheduleDailyRewards();
        void ReScheduleRotation();
        void ReScheduleSparkResearches();
        void ReScheduleLeagues(MetaGame.Leagues leagues);
        void ReScheduleAll(MetaGame.Leagues leagues);
    }
}
