/*
 * Records which rune set a player chose for one hero in one battle type. Serialize writes the hero
 * id, then the battle type as a single byte, then the rune set id.
 */
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol.PlayerContext
{
	public class HeroSelectedRuneSet : IDataStruct
	{
		public short heroDescriptionId;
		public BattleType battleType;
		public short runeSetId;

		public HeroSelectedRuneSet() { }
		public HeroSelectedRuneSet(short heroDescriptionId, BattleType battleType,short runeSetId)
		{
			this.heroDescriptionId = heroDescriptionId;
			this.battleType = battleType;
			this.runeSetId = runeSetId;
		}

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref heroDescriptionId);
			// Unlike the isReader checks used elsewhere, the cast back to BattleType runs on write
			// as well as on read; when writing, val holds the field's own byte form.
			var val = (byte) battleType;
			dst.Add(ref val);
			battleType = (BattleType) val;
			dst.Add(ref runeSetId);
			return true;
		}

		public override string ToString()
		{
			return string.Format("[HeroSelectedRuneSet] HeroId: {0} BattleType: {1}; RuneSetId = {2}", heroDescriptionId, battleType, runeSetId);
		}
	}
}
