/*
 * Lists the player's items as an Inventory of InventoryItem records, each a short description id
 * and an int count written in that order. The list reuses ArrayOf for the array and the text dump.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class Inventory : ArrayOf<InventoryItem>
    {
        public Inventory()
        {
        }

        public Inventory(InventoryItem[] items) : base(items)
        {
        }

        public override string ToString()
        {
            return string.Format("[Inventory] {0}", base.ToString());
        }
    }

    public class InventoryItem : IDataStruct
    {
        public short DescriptionId;
        public int Count;

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref DescriptionId);
            dst.Add(ref Count);
            return true;
        }

        public override string ToString()
        {
            // For id 5 and count 2 this prints "[Item] DescriptionId = '5'; Count = '2'".
            return string.Format("[Item] DescriptionId = '{0}'; Count = '{1}'", DescriptionId, Count);
        }
    }
}
