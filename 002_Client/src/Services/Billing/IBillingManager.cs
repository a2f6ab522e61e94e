/*
 * Higher-level store access: loads product info, looks products up by id or group, lets callers
 * register for initialization, and starts purchases and restores, each of which returns a bool.
 */
using System;
using System.Collections.Generic;
using Shared.CommonData;

namespace Services.Billing
{
    public interface IBillingManager
    {
        bool ProductsLoaded { get; }
        string GetLastSubscriptionId();
        void TryGetProductsInfo(IEnumerable<IPurchaseProductData> products);
        IProductInfo GetProductById(string id);
        IPurchaseProductData GetProductContentInfoById(string productId);
        IEnumerable<IProductInfo> GetProductsByGroup(PurchaseProductGroup group);
        void RegisterOnInit(Action callback);
        void UnregisterOnInit(Action callback);
        bool BuyProduct(string productId, Action<bool, string> callback);
        bool RestorePurchases();
    }
}
