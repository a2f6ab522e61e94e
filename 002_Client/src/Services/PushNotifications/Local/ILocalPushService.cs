/*
 * Holds local notifications: adds them, lists them, finds one by id, removes one or all of them,
 * and is torn down with Destroy.
 */
using System.Collections.Generic;
using Shared;

namespace Services.PushNotifications.Local
{
    internal interface ILocalPushService
    {
        void AddNotification(ILocalNotification notification);
        IEnumerable<ILocalNotification> GetAllNotification();
        ILocalNotification GetNotification(ID<ILocalNotification> notificationId);
        void RemoveLocalNotification(ID<ILocalNotification> notificationId);
        void RemoveAllLocalNotifications();
        void Destroy();
    }
}
