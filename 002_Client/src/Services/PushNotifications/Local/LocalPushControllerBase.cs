/*
 * Base of the local push controllers, one a topic: ScheduleAll asks the controller to schedule the
 * pushes of its topic from the player's data, through the local push manager.
 */
using System;

namespace Services.PushNotifications.Local
{
    abstract class LocalPushControllerBase
    {
        private readonly ILocalPushManager mManager;

        protected LocalPushControllerBase(ILocalPushManager manager)
        {
            mManager = manager;
        }

        public void ScheduleAll()
        {
            ScheduleAllImpl(mManager.PlayerData);
        }

        protected abstract void ScheduleAllImpl(IPlayerData playerData);

        protected LocalNotification Shedulle(DateTime pushTime, string localizationKey)
        {
            return mManager.Shedulle(pushTime, localizationKey);
        }
    }
}
