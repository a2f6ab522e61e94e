/*
 * Asks to level up one equipment item of a hero, sent as the hero id followed by the item id.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class EquipmentLevelUpRequest : IDataStruct
    {
        public short heroId;
        public byte itemId;


        public EquipmentLevelUpRequest()
		{
		}


        public EquipmentLevelUpRequest(short heroId, byte itemId)
        {
            this.heroId = heroId;
            this.itemId = itemId;
        }


        public bool Serialize(IBinarySerializer saver)
        {
            saver.Add(ref heroId);
            saver.Add(ref itemId);
            return true;
        }


        /// <summary>
        /// Rejects only a negative hero id; any item byte passes.
        /// </summary>
        public bool validate()
        {
            return heroId >= 0;
        }
    }
}
