/*
 * Turns a purchase product description into a billing product that pairs the product id with a
 * short type string: "cons" for consumable, "noncons" for non-consumable and "subs" for
 * subscription.
 */
using System;
using Shared.CommonData;

namespace Services.Billing
{
    public class BankProduct
    {
        private const string CONSUMABLE = "cons";
        private const string SUBSCRIPTION = "subs";
        private const string NON_CONSUMABLE = "noncons";
        

        /// <summary>
        /// Public and mutable fields, set by the private constructor through the factory methods
        /// below.
        /// </summary>
        public String itemId;

        public String itemType;

        private BankProduct(String itemId, String itemType)
        {
            this.itemId = itemId;
            this.itemType = itemType;
        }

        /// <summary>
        /// The only way to get an instance, because the constructor is private. An unrecognised
        /// PurchaseProductTypes value is logged and yields null, so callers must check the result.
        /// </summary>
        public static BankProduct CreateProduct(IPurchaseProductData productData)
        {
            switch (productData.Type)
            {
                case PurchaseProductTypes.Consumable:
                    return CreateConsumableProduct(productData.ProductId);
                case PurchaseProductTypes.NonConsumable:
                    return CreateNonConsumableProduct(productData.ProductId);
                case PurchaseProductTypes.Subscription:
                    return CreateSubscriptionProduct(productData.ProductId);
                default:
                    Log.e(String.Format("BankProduct. Can't create product with type {0}", productData.Type));
                    return null;
            }
        }

        private static BankProduct CreateConsumableProduct(String itemId)
        {
            return new BankProduct(itemId, CONSUMABLE);
        }

        private static BankProduct CreateNonConsumableProduct(String itemId)
        {
            return new BankProduct(itemId, NON_CONSUMABLE);
        }

        private static BankProduct CreateSubscriptionProduct(String itemId)
        {
            return new BankProduct(itemId, SUBSCRIPTION);
        }
    }
}
