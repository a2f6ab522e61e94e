/*
 * Asks to accept offer OfferId at Price. IsForced defaults to true through the parameterless
 * constructor, which the other constructor chains to.
 */
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol.Offers
{
    public class AcceptOfferRequest : IDataStruct
    {
        public long OfferId;
        public Currencies Price;
        public bool       IsForced;

        public AcceptOfferRequest()
        {
            IsForced = true;
        }

        public AcceptOfferRequest(long offerId, Currencies price, bool isForced = true) : this()
        {
            OfferId = offerId;
            Price = price;
            IsForced = isForced;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref OfferId);
            dst.Add(ref Price);
            dst.Add(ref IsForced);

            return true;
        }

        public bool Validate()
        {
            // Needs a positive OfferId and a price that is absent or not negative. For example,
            // OfferId 5 with a null Price passes, and OfferId 0 fails.
            return OfferId > 0 && (Price == null || !Price.IsNegative());
        }
    }
}
