/*
 * Asks to reset the cooldown on the slot identified by SlotTypeId. Validate only requires the id
 * to be zero or greater, so -1 is refused.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class PurchaseSlotCooldownResetRequest : IDataStruct
    {
        public int SlotTypeId;

        public PurchaseSlotCooldownResetRequest()
        {}

        public PurchaseSlotCooldownResetRequest(int slotTypeId)
        {
            SlotTypeId = slotTypeId;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref SlotTypeId);
            return true;
        }

        public bool Validate()
        {
            return SlotTypeId >= 0;
        }
    }
}
