/*
 * Buys an artefact market slot with a count and a price. Validate needs a positive SlotDescId, a
 * positive Count and a Price for which IsNegative is false, so a Count of 0 fails.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class PurchaseArtefactMarketSlotRequest : IDataStruct
    {
        public short SlotDescId;
		public int Count;
        public Shared.Meta.Currencies Price;

        public PurchaseArtefactMarketSlotRequest()
        {}
        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref SlotDescId);
            dst.Add(ref Count);
            dst.Add(ref Price);
            return true;
        }

        public bool Validate()
        {
            return SlotDescId > 0 && Count > 0 && !Price.IsNegative();
        }
    }
}
