/*
 * The store for the rest of the game: loads the info of the products the game sells, looks them
 * up, starts one purchase at a time and hands each answer to the purchase's callback and to the
 * observers. Over MRGS Android billing: the plugin answers the BillingListener on a GameObject of
 * its own, which passes the answers here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Shared.CommonData;
using UnityEngine;

namespace Services.Billing
{
    public class BillingManager : IBillingObservable, IBillingDelegate
    {
        /// <summary>
        /// The plugin is given this same name, so its answers reach the BillingListener on the
        /// GameObject of that name.
        /// </summary>
        private const string ListenerName = "BillingListener";

        /// <summary>
        /// The last one constructed; IsSubscriptionEnabled reads it and returns false while it is
        /// null.
        /// </summary>
        private static BillingManager sInstance;

        private readonly IBilling mBilling;
        /// <summary>
        /// The game's data for each product that BankProduct accepted, by product id; a product
        /// counts as sold only when it is also in mProducts.
        /// </summary>
        private readonly Dictionary<string, IPurchaseProductData> mContent = new Dictionary<string, IPurchaseProductData>();
        /// <summary>
        /// The store's info by product id, filled when loading finishes; entries are overwritten,
        /// never removed.
        /// </summary>
        private readonly Dictionary<string, IProductInfo> mProducts = new Dictionary<string, IProductInfo>();
        private readonly List<IBillingObserver> mObservers = new List<IBillingObserver>();
        /// <summary>
        /// An empty delegate, so invoking it needs no null check; it collects callbacks until the
        /// products load.
        /// </summary>
        private Action mOnInit = delegate {};
        /// <summary>
        /// Non-null while a purchase waits for its answer; BuyProduct refuses to start another
        /// until Answer clears it.
        /// </summary>
        private string mPurchaseProductId;
        private Action<bool, string> mPurchaseCallback;
        private string mLastSubscriptionId;

        public BillingManager()
        {
            var listener = new GameObject(ListenerName);
            // Kept across scene loads so plugin answers still find the listener.
            UnityEngine.Object.DontDestroyOnLoad(listener);
            listener.AddComponent<BillingListener>().Init(this);
            mBilling = new MRGS.Android.GoogleBilling(ListenerName);
            sInstance = this;
        }

        /// <summary>True when the store sells a subscription the game offers.</summary>
        public static bool IsSubscriptionEnabled()
        {
            // True when at least one subscription product from TryGetProductsInfo also came back
            // from the store.
            return sInstance != null && sInstance.mContent.Values.Any(p => p.Type == PurchaseProductTypes.Subscription && sInstance.mProducts.ContainsKey(p.ProductId));
        }

        public bool ProductsLoaded { get; private set; }

        public string GetLastSubscriptionId()
        {
            return mLastSubscriptionId;
        }

        public void TryGetProductsInfo(IEnumerable<IPurchaseProductData> products)
        {
            var bankProducts = new List<BankProduct>();
            foreach (var product in products)
            {
                var bankProduct = BankProduct.CreateProduct(product);
                if (bankProduct == null)
                    continue;
                mContent[product.ProductId] = product;
                bankProducts.Add(bankProduct);
            }
            mBilling.RequestProductsInfoWithTypes(new ReadOnlyCollection<BankProduct>(bankProducts));
        }

        public IProductInfo GetProductById(string id)
        {
            IProductInfo product;
            return id != null && mProducts.TryGetValue(id, out product) ? product : null;
        }

        public IPurchaseProductData GetProductContentInfoById(string productId)
        {
            IPurchaseProductData product;
            return productId != null && mContent.TryGetValue(productId, out product) ? product : null;
        }

        public IEnumerable<IProductInfo> GetProductsByGroup(PurchaseProductGroup group)
        {
            // ToList makes a snapshot, so later loads do not change a list already returned.
            return mContent.Values.Where(p => p.Group == group && mProducts.ContainsKey(p.ProductId)).Select(p => mProducts[p.ProductId]).ToList();
        }

        public void RegisterOnInit(Action callback)
        {
            // After loading, the callback runs at once and is not kept; before it, the callback
            // waits to run once when loading finishes.
            if (ProductsLoaded)
                callback();
            else
                mOnInit += callback;
        }

        public void UnregisterOnInit(Action callback)
        {
            mOnInit -= callback;
        }

        /// <summary>False when another purchase is running or the game sells no such product.</summary>
        public bool BuyProduct(string productId, Action<bool, string> callback)
        {
            var content = GetProductContentInfoById(productId);
            if (mPurchaseProductId != null || content == null)
                return false;
            mPurchaseProductId = productId;
            mPurchaseCallback = callback;
            ((IAndroidBilling)mBilling).AddPayment(productId, BankProduct.CreateProduct(content).itemType);
            return true;
        }

        public bool RestorePurchases()
        {
            // Restored transactions come back through PaymentSuccessful and PaymentFailed like any
            // other.
            mBilling.RestorePurchases();
            return true;
        }

        public void RegisterObserver(IBillingObserver observer)
        {
            if (!mObservers.Contains(observer))
                mObservers.Add(observer);
        }

        public void UnregisterObserver(IBillingObserver observer)
        {
            mObservers.Remove(observer);
        }

        void IBillingDelegate.LoadProductsDidFinished(List<IProductInfo> products)
        {
            foreach (var product in products)
                mProducts[product.ProductId] = product;
            ProductsLoaded = true;
            // The queue is swapped out before it runs, so each callback runs once, and one that
            // registers again now runs at once because ProductsLoaded is already true.
            var onInit = mOnInit;
            mOnInit = delegate {};
            onInit();
            // Observers get a copy of the list, so they can unregister while being notified.
            foreach (var observer in mObservers.ToArray())
                observer.OnLoadProductsDidFinished(products);
        }

        void IBillingDelegate.PaymentSuccessful(IPaymentTransaction transaction, string answer)
        {
            var content = transaction != null ? GetProductContentInfoById(transaction.ProductId) : null;
            // Only subscription products update the last subscription id.
            if (content != null && content.Type == PurchaseProductTypes.Subscription)
                mLastSubscriptionId = content.ProductId;
            Answer(transaction, answer, true);
        }

        void IBillingDelegate.PaymentFailed(IPaymentTransaction transaction, string answer)
        {
            Answer(transaction, answer, false);
        }

        /// <summary>A transaction of another product (a restored one) leaves the running purchase waiting.</summary>
        private void Answer(IPaymentTransaction transaction, string answer, bool isSuccess)
        {
            // The running purchase ends on a null transaction or one of its own product. The
            // fields are cleared before the callback runs, so the callback can start a new
            // purchase. Every answer still reaches the observers.
            if (mPurchaseProductId != null && (transaction == null || transaction.ProductId == mPurchaseProductId))
            {
                var callback = mPurchaseCallback;
                mPurchaseProductId = null;
                mPurchaseCallback = null;
                if (callback != null)
                    callback(isSuccess, answer);
            }
            foreach (var observer in mObservers.ToArray())
                observer.OnPaymentAnswer(transaction, answer, isSuccess);
        }
    }
}
