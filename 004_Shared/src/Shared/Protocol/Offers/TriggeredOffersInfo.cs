/*
 * The special offers the server holds for the player now, pushed on the offer command
 * (Protocol.dToC.TRIGGERED_OFFERS_INFO) whenever they change; an empty list when there are none.
 */
using Shared.BinarySerializer;
using Shared.Meta.Offers;

namespace Shared.Protocol.Offers
{
    public class TriggeredOffersInfo : IDataStruct
    {
        public SpecialOffer[] Offers;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Offers);

            return true;
        }
    }
}
