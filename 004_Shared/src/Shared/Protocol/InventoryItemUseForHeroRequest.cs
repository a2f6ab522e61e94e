/*
 * Asks to use inventory item ItemId on hero HeroId, adding ItemId and then HeroId to the stream.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class InventoryItemUseForHeroRequest : IDataStruct
    {
        public short ItemId;
        public short HeroId;
        public InventoryItemUseForHeroRequest()
        {}

        public InventoryItemUseForHeroRequest(short itemId, short heroId) : this()
        {
            ItemId   = itemId;
            HeroId = heroId;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref ItemId);
            dst.Add(ref HeroId);
            return true;
        }

        public bool Validate()
        {
            // Both ids must be positive, so item 3 with hero 0 fails.
            return ItemId > 0 && HeroId > 0;
        }
    }
}
