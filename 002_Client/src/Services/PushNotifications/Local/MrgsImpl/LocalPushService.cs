/*
 * Local pushes through the game's MRGS Android plugin (com.my.moba.mrgs.localpush.LocalPushWrapper):
 * each notification goes to the plugin as JSON and is kept here until it fires or is removed; the
 * plugin tells the listening GameObject when one fires, and the delegate is told.
 */
using System.Collections.Generic;
using Facebook.MiniJSON;
using Shared;
using UnityEngine;

namespace Services.PushNotifications.Local.MrgsImpl
{
    internal sealed class LocalPushService : ILocalPushService
    {
        /// <summary>
        /// The plugin is initialised with this name and sends its messages to the GameObject of
        /// that name, which carries the Listener.
        /// </summary>
        private const string LISTENER_NAME = "LocalPushListener";

        /// <summary>Pushes at night (22:00 to 9:00) come at 9:00 instead.</summary>
        private const int NIGHT_START_HOUR = 22;
        /// <summary>
        /// The hours are compared with DateTime.Hour, so night runs from 22:00 up to, but not
        /// including, 9:00.
        /// </summary>
        private const int MORNING_HOUR = 9;

        private readonly AndroidJavaObject mPlugin;
        /// <summary>
        /// A local record of scheduled notifications by id; an entry stays until the notification
        /// fires or is removed, and adding an id again replaces its entry.
        /// </summary>
        private readonly Dictionary<ID<ILocalNotification>, ILocalNotification> mNotifications = new Dictionary<ID<ILocalNotification>, ILocalNotification>();
        private readonly ILocalPushesDelegate mDelegate;
        private GameObject mListener;

        public LocalPushService(ILocalPushesDelegate pushesDelegate)
        {
            mDelegate = pushesDelegate;
            // The listener exists before the plugin is initialised, so the plugin's messages
            // always have a receiver.
            mListener = new GameObject(LISTENER_NAME);
            Object.DontDestroyOnLoad(mListener);
            mListener.AddComponent<Listener>().Service = this;
            mPlugin = new AndroidJavaObject("com.my.moba.mrgs.localpush.LocalPushWrapper");
            mPlugin.Call("init", LISTENER_NAME);
        }

        /// <summary>The time itself, or the next 9:00 when it is at night.</summary>
        public static System.DateTime SkinNightTime(System.DateTime pushTime)
        {
            // 23:30 on the 5th becomes 9:00 on the 6th.
            if (pushTime.Hour >= NIGHT_START_HOUR)
            {
                return pushTime.Date.AddDays(1).AddHours(MORNING_HOUR);
            }
            // 03:00 becomes 9:00 on the same day; a time such as 21:59 falls through unchanged.
            if (pushTime.Hour < MORNING_HOUR)
            {
                return pushTime.Date.AddHours(MORNING_HOUR);
            }
            return pushTime;
        }

        public void AddNotification(ILocalNotification notification)
        {
            mNotifications[notification.Id] = notification;
            mPlugin.Call("addNotification", notification.SerializeToJson());
        }

        public IEnumerable<ILocalNotification> GetAllNotification()
        {
            // Returns a copy, so callers can iterate it while notifications are added or removed.
            return new List<ILocalNotification>(mNotifications.Values);
        }

        public ILocalNotification GetNotification(ID<ILocalNotification> notificationId)
        {
            ILocalNotification notification;
            return mNotifications.TryGetValue(notificationId, out notification) ? notification : null;
        }

        public void RemoveLocalNotification(ID<ILocalNotification> notificationId)
        {
            mNotifications.Remove(notificationId);
            mPlugin.Call("removeNotification", notificationId.SerializeTo());
        }

        public void RemoveAllLocalNotifications()
        {
            mNotifications.Clear();
            mPlugin.Call("removeAllNotifications");
        }

        public void Destroy()
        {
            mPlugin.Call("destroy");
            // Clearing the field makes a repeated Destroy skip the GameObject.
            if (mListener != null)
            {
                Object.Destroy(mListener);
                mListener = null;
            }
        }

        /// <summary>
        /// Rebuilds the fired notification from the plugin's JSON, drops it from the local record
        /// and passes its id, group title and message on with true.
        /// </summary>
        private void OnReceived(string notificationJson)
        {
            var notification = new LocalNotification();
            notification.DeserializeFromJson(Json.Deserialize(notificationJson) as Dictionary<string, object>);
            mNotifications.Remove(notification.Id);
            if (mDelegate != null)
            {
                mDelegate.ReceivedNotification(notification.Id, notification.GroupTitle, notification.Message, true);
            }
        }

        private sealed class Listener : MonoBehaviour
        {
            public LocalPushService Service;

            /// <summary>
            /// The plugin reaches this private method by name; renaming it stops fired
            /// notifications from arriving.
            /// </summary>
            private void OnLocalNotificationReceived(string notificationJson)
            {
                Service.OnReceived(notificationJson);
            }
        }
    }
}
