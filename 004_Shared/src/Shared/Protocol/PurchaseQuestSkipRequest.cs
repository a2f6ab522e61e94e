/*
 * Asks to skip a quest in the slot identified by SlotTypeId. Validate accepts any id of zero or
 * more, so 0 passes and -1 fails.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class PurchaseQuestSkipRequest : IDataStruct
    {
        public int SlotTypeId;

        public PurchaseQuestSkipRequest()
        {}

        public PurchaseQuestSkipRequest(int slotTypeId)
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
