/*
 * Asks to use a count of one inventory item; Validate needs both the item id and the count to be
 * above zero.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class InventoryItemUtilizeRequest : IDataStruct
    {
        public short ItemId;
        public int Count;


        public InventoryItemUtilizeRequest() { }


        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref ItemId);
            dst.Add(ref Count);
            return true;
        }


        public bool Validate()
        {
            return ItemId > 0 && Count > 0;
        }
    }
}
