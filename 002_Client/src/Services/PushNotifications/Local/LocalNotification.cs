/*
 * One local notification: what it says, when it comes, its badge, group and icons. Its JSON is
 * the object of those fields that the native local push service takes and gives back.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Shared;

namespace Services.PushNotifications.Local
{
    class LocalNotification : ILocalNotification
    {
        public ID<ILocalNotification> Id { get; set; }
        public string Message { get; set; }
        public string Sound { get; set; }
        public DateTime Date { get; set; }
        public int BadgeNumber { get; set; }
        public int GroupId { get; set; }
        public string GroupTitle { get; set; }
        public string GroupMessage { get; set; }
        public string Icon { get; set; }
        public string LargeIcon { get; set; }

        /// <summary>
        /// These keys are the ones DeserializeFromJson reads back and the ones the native service
        /// takes; renaming any of them breaks the round trip.
        /// </summary>
        public string SerializeToJson()
        {
            return Json.Serialize(new Dictionary<string, object>
            {
                { "id", Id.SerializeTo() },
                { "message", Message },
                { "sound", Sound },
                { "date", UnixTime.DateTimeToUnixTime(Date) },
                { "badge", BadgeNumber },
                { "groupId", GroupId },
                { "groupTitle", GroupTitle },
                { "groupMessage", GroupMessage },
                { "icon", Icon },
                { "largeIcon", LargeIcon },
            });
        }

        public void DeserializeFromJson(Dictionary<string, object> itemJson)
        {
            // MiniJSON parses integers as long, so each number is unboxed as long before narrowing
            // to int; a missing key throws.
            Id = ID<ILocalNotification>.DeserializeFrom((int)(long)itemJson["id"]);
            // Strings are read with as, so a value that is not a string becomes null, while a
            // missing key still throws.
            Message = itemJson["message"] as string;
            Sound = itemJson["sound"] as string;
            // Date is read back as unix time and converted to local time.
            Date = UnixTime.UnixTimeToDateTime((long)itemJson["date"]).ToLocalTime();
            BadgeNumber = (int)(long)itemJson["badge"];
            GroupId = (int)(long)itemJson["groupId"];
            GroupTitle = itemJson["groupTitle"] as string;
            GroupMessage = itemJson["groupMessage"] as string;
            Icon = itemJson["icon"] as string;
            LargeIcon = itemJson["largeIcon"] as string;
        }
    }
}
