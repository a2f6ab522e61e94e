/*
 * Callback contract for local push events: one method runs when a notification arrives, the other
 * when it is tapped.
 */
using Shared;

namespace Services.PushNotifications.Local
{
    internal interface ILocalPushesDelegate
    {
        void ReceivedNotification(ID<ILocalNotification> id, string title, string message, bool isLocal);
        void ClickOnNotification(ID<ILocalNotification> id, string title, string message, bool isLocal);
    }
}
