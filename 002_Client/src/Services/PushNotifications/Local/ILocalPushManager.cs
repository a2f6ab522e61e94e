/*
 * Extra scheduling API for local pushes: reaches player data, schedules a notification from a time
 * and localization key or from a ready object, and removes one by id.
 */
using System;
using MetaGame;
using Shared;

using UnityEngine;

namespace Services.PushNotifications.Local
{
    /// <summary>
    /// Additional API for local push manager
    /// </summary>
    interface ILocalPushManager
    {
        IPlayerData PlayerData { get; }
        LocalNotification Shedulle(DateTime pushTime, string localizationKey);
        LocalNotification Shedulle(LocalNotification notification);
        void RemoveLocalNotification(ID<ILocalNotification> notificationId);
    }
}
