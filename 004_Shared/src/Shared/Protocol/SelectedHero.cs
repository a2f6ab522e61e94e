/*
 * Links a player id to a chosen hero id.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class SelectedHero : IDataStruct
	{
		public long playerId;
		public short heroId;

		public SelectedHero() { }

		public SelectedHero( long playerId, short heroId )
		{
			this.playerId = playerId;
			this.heroId = heroId;
		}

		public bool Serialize( IBinarySerializer dst )
		{
			dst.Add( ref playerId );
			dst.Add( ref heroId );
			return true;
		}

		/// <summary>
		/// Equal matches on both ids; other must not be null.
		/// </summary>
		public bool Equal( SelectedHero other )
		{
			return other.heroId == heroId && other.playerId == playerId;
		}

		/// <summary>
		/// Debug text such as pid: 3, hid: 12.
		/// </summary>
		public override string ToString()
		{
			return string.Format( "pid: {0}, hid: {1}", playerId, heroId );
		}
	}
}
