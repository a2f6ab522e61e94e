/*
 * Shop offer data. IOfferData describes one offer with its id, expiry, an optional remaining
 * count, banner strings, in-app product id, product, discount, layout and localized title and
 * description, and it has a ConfirmShow call. ILimitedOffersData updates its offers from an array
 * of limited offers.
 */
using System.Collections.Generic;
using Shared.Meta.Offers;
using Shared.Meta.ItemMall;

namespace Client.CoreLoop
{
    public interface IOfferData
    {
        long OfferId { get; }
        long ExpireDate { get; }
        /// <summary>
        /// This count is nullable, so an offer can carry no remaining count at all.
        /// </summary>
        long? CountRemains { get; }
        string PopupBanner { get; }
        string ShowCaseBanner { get; }
        string ItemMallCardBanner { get; }
        string ItemMallBanner { get; }
        string InAppProductId { get; }
        Product Product { get; }
        bool IsNew { get; }
        void ConfirmShow();
        Offer Offer { get; }
        float Discount { get; }
        PopupLayoutType LayoutType { get; }
        string LocalizedTitle { get; }
        string LocalizedDescription { get; }
    }

    public interface ILimitedOffersData
    {
        void Update(LimitedOffer[] limitedOffers);
        IEnumerable<IOfferData> Offers { get; }
    }
}
