/*
 * Store contracts. IBilling starts payments, product info requests and purchase restores, and
 * follows app pause and resume. Results come back through IBillingDelegate, either as loaded
 * product info or as a transaction that succeeded or failed, together with an answer string.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Services.Billing
{
    public interface IBilling
    {
        void AddPayment(string itemId);
        void RequestProductsInfo(ReadOnlyCollection<string> itemIds);
        /// <summary>
        /// Takes products with their types, rather than ids alone as RequestProductsInfo does.
        /// </summary>
        void RequestProductsInfoWithTypes(ReadOnlyCollection<BankProduct> products);
        void RestorePurchases();

        void Destroy();

        void OnResume();
        void OnPause();
    }
    
    public enum TransactionState
    {
        Purchasing,
        Purchased,
        Failed,
        Restored,
        Deferred
    }

    /// <summary>
    /// A transaction ties a product and a transaction id to its date, its state and an error code.
    /// </summary>
    public interface IPaymentTransaction
    {
        string ProductId { get; }
        string TransactionId { get; }
        System.DateTime TransactionDate { get; }
        TransactionState TransactionState { get; }
        long ErrorCode { get; }
    }

    public interface IProductInfo
    {
        string LocalizedDescription { get; }
        string LocalizedTitle { get; }
        string Price { get; }
        double PriceAmountMicros { get; }
        string PriceLocale { get; }
        string ProductId { get; }
    }

    public interface IBillingDelegate
    {
        void LoadProductsDidFinished(List<IProductInfo> products);
        void PaymentSuccessful(IPaymentTransaction transaction, string answer);
        void PaymentFailed(IPaymentTransaction transaction, string answer);
    }
}
