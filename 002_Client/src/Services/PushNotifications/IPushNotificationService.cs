/*
 * Wraps a remote push service. It is started with an app id, a project number and the handler of
 * received pushes, then returns the player id and push token, stores key-value tags, and registers
 * for pushes.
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
        void Init(string appId, string googleProjectNumber, NotificationReceived callback, bool autoRegister);
        void GetUserIdAndPushToken(IdsAvailable idsAvailableCallback);

        void SendTag(string key, string value);
        void SendTags(IDictionary<string, string> tags);

        /// <summary>
        /// Tags come back through the callback, not as a return value.
        /// </summary>
        void GetTags(TagsReceived tagsReceivedCallback);

        void DeleteTag(string key);
        void DeleteTags(IList<string> keys);
        void RegisterForPushNotifications();
    }
}
