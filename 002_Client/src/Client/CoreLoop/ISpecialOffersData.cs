/*
 * Special offers updated from an array and listed as offer data, with a flag for whether a
 * first-buy offer exists.
 */
using System.Collections.Generic;
using Shared.Meta.Offers;
using static Shared.Meta.ItemMall;

namespace Client.CoreLoop
{
    public interface ISpecialOffersData
    {
        void Update(SpecialOffer[] specialOffers);
        IEnumerable<IOfferData> Offers { get; }
        bool DoesFirstBuyExist { get; }
    }
}
