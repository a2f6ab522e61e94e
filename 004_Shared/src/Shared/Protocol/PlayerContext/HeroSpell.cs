/*
 * Records which spell description a hero uses in a given battle type, with HeroSpells as the list
 * wrapper. HeroSpell writes the hero description id, then the battle type as one byte, then the
 * spell description id.
 */
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol.PlayerContext
{
    public class HeroSpell : IDataStruct
    {
        public short heroDescriptionId;
        public BattleType battleType;
        public short descriptionId;

        public HeroSpell()
        {
        }

        public HeroSpell(short heroDescriptionId, BattleType battleType, short descriptionId)
        {
            this.heroDescriptionId = heroDescriptionId;
            this.battleType = battleType;
            this.descriptionId = descriptionId;
        }
        
        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref heroDescriptionId);
            // BattleType is narrowed to a byte for the stream. Add takes that byte by ref, and the
            // cast back stores whatever value it leaves, so the field ends up holding the byte Add
            // left.
            byte battleTypeByte = (byte)battleType;
            dst.Add(ref battleTypeByte);
            battleType = (BattleType)battleTypeByte;
            dst.Add(ref descriptionId);
            return true;
        }

        public override string ToString()
        {
            return string.Format("[HeroSpell] HeroId: {0} BattleType: {1}; PowerId = {2}", heroDescriptionId, battleType, descriptionId);
        }
    }

    public class HeroSpells : ArrayOf<HeroSpell>
    {
        public HeroSpells()
        {
        }

        public HeroSpells(HeroSpell[] items)
            : base(items)
        {
        }

        public override string ToString()
        {
            return string.Format("[HeroSpells] {0}", base.ToString());
        }
    }
}
