/*
 * One offer as the offer windows show it (OfferData over the server's Offer): its id, expiry
 * (unix seconds), banner, in-app product and item-mall product; whether the player has seen it.
 * ConfirmShow records that it was shown, ConfirmLoad that its banner loaded.
 */
using static Shared.Meta.ItemMall;

namespace Client.CoreLoop
{
    public interface IOfferData
    {
        long OfferId { get; }
        int ExpireDate { get; }
        string Banner { get; }
        string InAppProductId { get; }
        Product Product { get; }
        bool IsNew { get; }
        void ConfirmShow();
        void ConfirmLoad();
    }
}
