/*
 * Keeps whether the push permission request was already shown, as a BindType<bool> value.
 */
namespace Services.PushNotifications
{
    public interface IPushNotificationDataHolder
    {
        BindType<bool> PushNotificationRequestWasShown { get; }
    }
}
