/*
 * Stand-in for the game's MRGS Android plugins (the Java classes the game makes through
 * AndroidJavaObject), not the SDK.
 *
 * Local pushes (com.my.moba.mrgs.localpush.LocalPushWrapper): a notification added as JSON fires
 * at its date ("date", unix seconds; at once when that has passed; the clock is looked at every
 * second): its JSON goes to the listening GameObject named at init (OnLocalNotificationReceived),
 * as the device would show it. Removed notifications do not fire.
 *
 * Billing (com.my.moba.mrgs.billing.GoogleBillingWrapper): a store with no account on
 * this machine. It knows no product (product info answers an empty list) and no payment goes
 * through: each buyItem is answered PaymentFailed, unpaid, with a transaction in state Failed; a
 * restore finds nothing. Answers go to the listening GameObject named at init, as the SDK sends
 * them (UnitySendMessage, JSON text).
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.StandIn;

namespace Mrgs.StandIn
{
    public abstract class BillingWrapper
    {
        /// <summary>The error code of an unpaid payment (the store's "user cancelled" code).</summary>
        public const long Unpaid = 1;

        private string mListener;

        public void init(string listeningGameObject)
        {
            mListener = listeningGameObject;
        }

        public void buyItem(string itemId)
        {
            buyItem(itemId, null);
        }

        public void buyItem(string itemId, string type)
        {
            var transaction = new Dictionary<string, object>
            {
                { "productId", itemId },
                { "transactionId", Guid.NewGuid().ToString("N") },
                { "transactionDate", DateTimeOffset.UtcNow.ToUnixTimeSeconds() },
                { "transactionState", 2 },
                { "errorCode", Unpaid },
            };
            Send("PaymentFailed", new Dictionary<string, object> { { "result_str", "unpaid" }, { "transaction", transaction } });
        }

        public void getProductsInfo(string[] itemIds)
        {
            Send("LoadProductsDidFinished", new Dictionary<string, object> { { "items", new List<object>() } });
        }

        public void restoreTransaction()
        {
        }

        public bool isBillingAvailable()
        {
            return true;
        }

        public string getProductInfo(string itemId)
        {
            return null;
        }

        public void onResume()
        {
        }

        public void onPause()
        {
        }

        public void destroy()
        {
            mListener = null;
        }

        private void Send(string method, Dictionary<string, object> answer)
        {
            if (mListener != null)
                UnityPlayer.UnitySendMessage(mListener, method, Json.Serialize(answer));
        }
    }

    [JavaClass("com.my.moba.mrgs.localpush.LocalPushWrapper")]
    public sealed class LocalPushWrapper
    {
        /// <summary>Id → (due unix seconds, JSON); looked through every second.</summary>
        private readonly Dictionary<long, KeyValuePair<long, string>> mScheduled = new Dictionary<long, KeyValuePair<long, string>>();
        private Timer mClock;
        private string mListener;

        public void init(string listeningGameObject)
        {
            mListener = listeningGameObject;
            mClock = new Timer(_ => FireDue(), null, TimeSpan.Zero, TimeSpan.FromSeconds(1));
        }

        public void addNotification(string notificationJson)
        {
            var notification = (Dictionary<string, object>)Json.Deserialize(notificationJson);
            lock (mScheduled)
                mScheduled[(long)notification["id"]] = new KeyValuePair<long, string>((long)notification["date"], notificationJson);
            FireDue();
        }

        public void removeNotification(int id)
        {
            lock (mScheduled)
                mScheduled.Remove(id);
        }

        public void removeAllNotifications()
        {
            lock (mScheduled)
                mScheduled.Clear();
        }

        public void destroy()
        {
            removeAllNotifications();
            if (mClock != null)
                mClock.Dispose();
            mListener = null;
        }

        private void FireDue()
        {
            var due = new List<string>();
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            lock (mScheduled)
            {
                foreach (var entry in new List<KeyValuePair<long, KeyValuePair<long, string>>>(mScheduled))
                {
                    if (entry.Value.Key <= now)
                    {
                        mScheduled.Remove(entry.Key);
                        due.Add(entry.Value.Value);
                    }
                }
            }
            foreach (var json in due)
            {
                if (mListener != null)
                    UnityPlayer.UnitySendMessage(mListener, "OnLocalNotificationReceived", json);
            }
        }
    }

    [JavaClass("com.my.moba.mrgs.billing.GoogleBillingWrapper")]
    public sealed class GoogleBillingWrapper : BillingWrapper
    {
    }
}
