/*
 * Tracks push permission: whether the request was shown, the alert setting and the overall state,
 * and can ask for permission. Once the meta server is connected (OnConnect) it registers the
 * device's push id with it and tags the device with the build and the player (SetPlayerId).
 */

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
        void OnConnect();
        void SetPlayerId(long playerId);
        void RequestNotifications();
    }
}
