/*
 * A store product as the billing plugin describes it: id, localized title and description, price
 * text, price in micros and the price's locale, read from the plugin's JSON object.
 */
using System;
using System.Collections.Generic;

namespace Services.Billing
{
    public class ProductInfo : IProductInfo
    {
        public string LocalizedDescription { get; private set; }
        public string LocalizedTitle { get; private set; }
        public string Price { get; private set; }
        public double PriceAmountMicros { get; private set; }
        public string PriceLocale { get; private set; }
        public string ProductId { get; private set; }

        public virtual void Deserialize(Dictionary<string, object> item)
        {
            ProductId = (string)item["productId"];
            LocalizedTitle = item.ContainsKey("title") ? (string)item["title"] : string.Empty;
            LocalizedDescription = item.ContainsKey("description") ? (string)item["description"] : string.Empty;
            Price = item.ContainsKey("price") ? (string)item["price"] : string.Empty;
            PriceAmountMicros = item.ContainsKey("price_amount_micros") ? Convert.ToDouble(item["price_amount_micros"]) : 0;
            PriceLocale = item.ContainsKey("price_currency_code") ? (string)item["price_currency_code"] : string.Empty;
        }
    }
}
