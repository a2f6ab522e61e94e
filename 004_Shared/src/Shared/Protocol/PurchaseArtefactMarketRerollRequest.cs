/*
 * Carries the Price for a reroll. Validate passes whenever Price.IsNegative returns false, with no
 * other check.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class PurchaseArtefactMarketRerollRequest : IDataStruct
    {
        public Shared.Meta.Currencies Price;

        public PurchaseArtefactMarketRerollRequest()
        {}
        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Price);
            return true;
        }

        public bool Validate()
        {
            return !Price.IsNegative();
        }
    }
}
