/*
 * The special offers the server holds for the player (ISpecialOffersData), as it pushes them: each
 * update replaces the list, keeping the OfferData of an offer that stays (updated in place).
 */
using System.Collections.Generic;
using System.Linq;
using Shared.Meta.Offers;

namespace Client.CoreLoop
{
    public class SpecialOffersData : ISpecialOffersData
    {
        private List<OfferData> mOffers = new List<OfferData>();

        public void Update(SpecialOffer[] specialOffers)
        {
            var offers = new List<OfferData>();
            foreach (var offer in specialOffers ?? new SpecialOffer[0])
            {
                var data = mOffers.FirstOrDefault(o => o.OfferId == offer.OfferId);
                if (data != null)
                    data.Update(offer);
                else
                    data = new OfferData(offer);
                offers.Add(data);
            }
            mOffers = offers;
        }

        public IEnumerable<IOfferData> Offers
        {
            get { return mOffers.Cast<IOfferData>(); }
        }

        /// <summary>
        /// The server sends no first-purchase offer kind.
        /// </summary>
        public bool DoesFirstBuyExist
        {
            get { return false; }
        }
    }
}
