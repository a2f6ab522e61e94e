/*
 * One scheduled local notification: its id, text, sound, time, badge, group and icons, which can
 * be turned into JSON and read back from it.
 */
using System;
using System.Collections.Generic;
using Shared;

namespace Services.PushNotifications.Local
{
    interface ILocalNotification
    {
        ID<ILocalNotification> Id { get; }
        string Message { get; }
        string Sound { get; }
        System.DateTime Date { get; }
        int BadgeNumber { get; }
        /// <summary>
        /// DeserializeFromJson takes an already parsed dictionary, while SerializeToJson returns a
        /// string.
        /// </summary>
        void DeserializeFromJson(Dictionary<string, object> itemJson);
        string SerializeToJson();
        int GroupId { get; }
        string GroupTitle { get; }
        string GroupMessage { get; }
        string Icon { get; }
        string LargeIcon { get; }
    }
}
