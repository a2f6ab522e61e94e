/*
 * Per-platform push notification backend covering log levels, registration, user tags, the
 * subscription toggle, posting notifications, email sync and the location prompt. GetTags and
 * IdsAvailable return nothing here.
 */
using System.Collections.Generic;

public interface OneSignalPlatform {
   void SetLogLevel(OneSignal.LOG_LEVEL logLevel, OneSignal.LOG_LEVEL visualLevel);
    
   void RegisterForPushNotifications();

   void SendTag(string tagName, string tagValue);

   void SendTags(IDictionary<string, string> tags);

   void GetTags();

   void DeleteTag(string key);

   void DeleteTags(IList<string> keys);

   void IdsAvailable();

   void SetSubscription(bool enable);

   void PostNotification(Dictionary<string, object> data);

   void SyncHashedEmail(string email);

   void PromptLocation();
}
