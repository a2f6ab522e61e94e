/*
 * A store product's price as the shop windows show it: the store's price text (made from the
 * amount and currency when the store gave none), or the amount multiplied (a "was" price).
 */
using System.Globalization;

namespace Services.Billing
{
    public static class ProductInfoExtensions
    {
        public static string GetValidPriceText(this IProductInfo product)
        {
            if (!string.IsNullOrEmpty(product.Price))
                return product.Price;
            return GetMultipliedPriceText(product, 1f);
        }

        /// <summary>
        /// The price times the factor, with the currency: 0.99 USD times 10 is "9.90 USD".
        /// </summary>
        public static string GetMultipliedPriceText(this IProductInfo product, float factor)
        {
            double amount = product.PriceAmountMicros / 1000000.0 * factor;
            return (amount.ToString("0.00", CultureInfo.InvariantCulture) + " " + product.PriceLocale).Trim();
        }
    }
}
