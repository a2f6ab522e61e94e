/*
 * Keeps whether the push permission request was already shown, as a BindType<bool> value, and the
 * push service's player id the meta server last accepted for this device.
 */
namespace Services.PushNotifications
{
    public interface IPushNotificationDataHolder
    {
        BindType<bool> PushNotificationRequestWasShown { get; }
        BindType<string> PushNotificationPlayerId { get; }
    }
}
