/*
 * Stand-in for the MRGS SDK's Android billing wrappers (the Java classes the game's
 * MRGS.Android.Billing makes through AndroidJavaObject), not the SDK: a store with no account on
 * this machine. It knows no product (product info answers an empty list) and no payment goes
 * through: each buyItem is answered PaymentFailed, unpaid, with a transaction in state Failed; a
 * restore finds nothing. Answers go to the listening GameObject named at init, as the SDK sends
 * them (UnitySendMessage, JSON text).
 */
using System;
using System.Collections.Generic;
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

    [JavaClass("com.my.moba.mrgs.billing.GoogleBillingWrapper")]
    public sealed class GoogleBillingWrapper : BillingWrapper
    {
    }
}
