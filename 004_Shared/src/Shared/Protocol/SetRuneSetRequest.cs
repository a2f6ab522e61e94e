/*
 * Picks a rune set for a hero in one battle type. The battle type is sent first as a byte, then
 * the hero id and the rune set id, which is a different order from HeroSelectedRuneSet.
 */
using System;
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol
{
    public class SetRuneSetRequest : IDataStruct
    {
	    public Shared.Meta.BattleType battleType;
		public short heroDescriptionId;
        public short runeSetId;

        public SetRuneSetRequest()
        {}

		public SetRuneSetRequest(BattleType battleType ,short heroDescriptionId, short runeSetId)
		{
			this.battleType = battleType;
			this.heroDescriptionId = heroDescriptionId;
			this.runeSetId = runeSetId;
		}

	    /// <summary>
	    /// Rejects a battle type not declared in BattleType, a non-positive hero id unless the type
	    /// is SyncPVP, and a negative rune set id. SyncPVP with hero id 0 and rune set 0 passes,
	    /// while any other type with hero id 0 fails.
	    /// </summary>
	    public bool validate()
	    {
			if(!Enum.IsDefined(typeof(BattleType), battleType))
				return false;
			if(battleType != BattleType.SyncPVP && heroDescriptionId <= 0)
				return false;
			if(runeSetId < 0)
				return false;
		    return true;
	    }

	    public bool Serialize(IBinarySerializer dst)
        {
			var battleTypeByte = (byte)battleType;
			dst.Add(ref battleTypeByte);
	        battleType = (Shared.Meta.BattleType)battleTypeByte;
			dst.Add(ref heroDescriptionId);
            dst.Add(ref runeSetId);
            return true;
        }
    }
}
