/*
 * Wraps a remote push service. It is started with an app id and a project number, then returns the
 * player id and push token, stores key-value tags, and registers for pushes.
 */
using System.Collections.Generic;

namespace Services.PushNotifications
{
    public delegate void NotificationReceived(string message,
                                              IDictionary<string, object> additionalData,
                                              bool isActive);

    public delegate void IdsAvailable(string playerID, string pushToken);
    public delegate void TagsReceived(IDictionary<string, object> tags);

    public interface IPushNotificationService
    {
        void Init(string appId, string googleProjectNumber, bool autoRegister, bool inAppLaunchURL);
        void GetUserIdAndPushToken(IdsAvailable idsAvailableCallback);

        void SendTag(string key, string value);
        void SendTags(Dictionary<string, string> tags);

        /// <summary>
        /// Tags come back through the callback, not as a return value.
        /// </summary>
        void GetTags(TagsReceived tagsReceivedCallback);

        void DeleteTag(string key);
        void DeleteTags(IList<string> keys);
        void RegisterForPushNotifications();
    }
}
