/*
 * Tracks push permission: whether the request was shown, the alert setting and the overall state.
 * It also gives access to local pushes and can ask for permission.
 */
using Services.PushNotifications.Local;

namespace Services.PushNotifications
{
    public enum NotificationsSettingsState
    {
        NotRequested,
        Enabled,
        Disabled
    }

    public interface IPushNotificationManager
    {
        bool NotificationsAlertSettingEnabled { get; }
        bool RequestWasShown { get; }
        NotificationsSettingsState NotificationsSettingState { get; }
        ILocalPushController LocalPushController { get; }
        void OnConnect();
        void RequestNotifications();
    }
}
