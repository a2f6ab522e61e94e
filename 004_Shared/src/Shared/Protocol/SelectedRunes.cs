/*
 * Two records that each pair a player id with a byte array: SelectedRunes for rune choices and
 * EquipLevels for equipment levels. Each serializes the id first and then the array, so the two
 * share the same layout.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class SelectedRunes : IDataStruct
	{
		public long playerId;
		public byte[] runes;

		public SelectedRunes() { }

		public SelectedRunes( long playerId, byte[] runes )
		{
			this.playerId = playerId;
			this.runes = runes;
		}

		public bool Serialize( IBinarySerializer dst )
		{
			dst.Add( ref playerId );
			dst.Add( ref runes );
			return true;
		}
	}

	public class EquipLevels : IDataStruct
	{
		public long playerId;
		public byte[] equipLevels;

		public EquipLevels()
		{
		}

		public EquipLevels( long playerId, byte[] equipLevels )
		{
			this.playerId = playerId;
			this.equipLevels = equipLevels;
		}

		public bool Serialize( IBinarySerializer dst )
		{
			dst.Add( ref playerId );
			dst.Add( ref equipLevels );
			return true;
		}
	}
}
