/*
 * A payment as the billing plugin reports it: product, transaction id, date (unix seconds), state
 * and error code, read from the plugin's JSON object.
 */
using System;
using System.Collections.Generic;

namespace Services.Billing
{
    public class PaymentTransaction : IPaymentTransaction
    {
        public string ProductId { get; private set; }
        public string TransactionId { get; private set; }
        public DateTime TransactionDate { get; private set; }
        public TransactionState TransactionState { get; private set; }
        public long ErrorCode { get; private set; }

        public void Deserialize(Dictionary<string, object> item)
        {
            ProductId = (string)item["productId"];
            TransactionId = item.ContainsKey("transactionId") ? (string)item["transactionId"] : null;
            TransactionDate = item.ContainsKey("transactionDate") ? Shared.UnixTime.UnixTimeToDateTime(Convert.ToInt64(item["transactionDate"])) : DateTime.MinValue;
            TransactionState = (TransactionState)Convert.ToInt32(item["transactionState"]);
            ErrorCode = item.ContainsKey("errorCode") ? Convert.ToInt64(item["errorCode"]) : 0;
        }
    }
}
