/*
 * Schedules local push notifications for artefact research. One push fires when an active research
 * completes, followed by a fixed series of reminders counted from the last activity time.
 */
using Shared;

namespace Services.PushNotifications.Local
{
    class LocalPushControllerArtefactResearches : LocalPushControllerBase
    {        
        public LocalPushControllerArtefactResearches(ILocalPushManager localPushController) : base(localPushController)
        {
            
        }

        private const string LocalizationKeyCompleted = "push_local/artefact_research_completed";
        private const string LocalizationKeyInactive = "push_local/artefact_research_inactive";

        private const int HourstInactiveFirst = 2;
        private const int HourstInactivePeriod = 8;
        private const int PushMaxCount = 3;

        protected override void ScheduleAllImpl(IPlayerData playerData)
        {
            var artefactResearch = playerData.ArtefactResearch.Get();
            
            if (null== artefactResearch)
                return;

            var lastPlayerActivity = UnixTime.UnixTimeToDateTime(artefactResearch.CompleteLastTime);

            var research = artefactResearch.Research;
            if (null != research && research.Status == Shared.Meta.ArtefactResearchStatus.Active)
            {
                var completeTime = UnixTime.UnixTimeToDateTime(research.CompleteTime);
                // An active research moves the reminder base from the last completion time to this
                // research's completion time.
                lastPlayerActivity = completeTime;

                var localNotification = Shedulle(completeTime.ToLocalTime(), LocalizationKeyCompleted);
                UnityEngine.Debug.Log("Scheduled local artefact research completed push: " + localNotification.Date);
            }            
            
            // Reminders go out 2 hours after the base and then every 8 hours, three in all. With a
            // base of 10:00 UTC they fall at 12:00, 20:00 and 04:00 the next day. Times are
            // converted from Unix time and then to local time for scheduling.
            lastPlayerActivity = lastPlayerActivity.AddHours(HourstInactiveFirst);

            for (var i = 0; i < PushMaxCount; i++)
            {
                var localNotification = Shedulle(lastPlayerActivity.ToLocalTime(), LocalizationKeyInactive);
                UnityEngine.Debug.Log("Scheduled local artefact research inactive push: " + localNotification.Date);

                lastPlayerActivity = lastPlayerActivity.AddHours(HourstInactivePeriod);
            }
        }
    }
}
