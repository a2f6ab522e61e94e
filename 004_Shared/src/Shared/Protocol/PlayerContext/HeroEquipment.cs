/*
 * Carries one hero's equipment levels as a short hero id followed by a raw byte array, one byte
 * per level, with a text form for logging.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class HeroEquipment : IDataStruct
    {
        public short HeroId;
        public byte[] Levels;
        
        public HeroEquipment()
        {
        }

        public HeroEquipment(short heroId, byte[] levels)
        {
            HeroId = heroId;
            Levels = levels;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref HeroId);
            dst.Add(ref Levels);

            return true;
        }
        
        public override string ToString()
        {
            return string.Format("[HeroEquipment] hero = {0}; {1};", HeroId, Levels);
        }
    }
}
