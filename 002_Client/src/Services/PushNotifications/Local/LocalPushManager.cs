/*
 * Schedules local pushes for the controllers: a push at a time with the text of a localization key
 * gets the next id and the default icons, and comes no earlier than the morning when its time is
 * at night; all of them go to the local push service.
 */
using System;
using I2.Loc;
using Shared;

namespace Services.PushNotifications.Local
{
    sealed class LocalPushManager : ILocalPushManager
    {
        private readonly ILocalPushService mService;
        private int mNextId;

        public LocalPushManager(ILocalPushService service, IPlayerData playerData)
        {
            mService = service;
            PlayerData = playerData;
        }

        public IPlayerData PlayerData { get; private set; }

        public LocalNotification Shedulle(DateTime pushTime, string localizationKey)
        {
            return Shedulle(new LocalNotification
            {
                Id = ID<ILocalNotification>.DeserializeFrom(mNextId++),
                Message = ScriptLocalization.Get(localizationKey),
                Date = MrgsImpl.LocalPushService.SkinNightTime(pushTime),
                Icon = "ic_stat_onesignal_default",
                LargeIcon = "ic_stat_onesignal_default",
            });
        }

        public LocalNotification Shedulle(LocalNotification notification)
        {
            mService.AddNotification(notification);
            return notification;
        }

        public void RemoveLocalNotification(ID<ILocalNotification> notificationId)
        {
            mService.RemoveLocalNotification(notificationId);
        }
    }
}
