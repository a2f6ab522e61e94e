/*
 * Asks to open an inventory item by ItemId. IsForced defaults to true through the chained
 * parameterless constructor.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class InventoryItemOpenRequest : IDataStruct
    {
        public short ItemId;
        public bool  IsForced;

        public InventoryItemOpenRequest()
        {
            IsForced = true;
        }
        
        public InventoryItemOpenRequest(short itemId, bool isForced = true) : this()
        {
            ItemId   = itemId;
            IsForced = isForced;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref ItemId);
            dst.Add(ref IsForced);
            return true;
        }

        public bool Validate()
        {
            // Accepts item ids from 1 upward; 0 and negative ids fail.
            return ItemId > 0;
        }
    }
}
