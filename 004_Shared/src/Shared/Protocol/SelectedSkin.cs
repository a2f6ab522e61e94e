/*
 * Two skin records: ActiveSkins lists the HeroSkin entries for one player's hero, and SelectedSkin
 * pairs a player with a single skin id. Both serialize the player id first and then their
 * remaining fields in declaration order.
 */
using Shared.BinarySerializer;
using Shared.Protocol.PlayerContext;

namespace Shared.Protocol
{
	public class ActiveSkins : IDataStruct
	{
		public long PlayerId;
		public short HeroId;
		public HeroSkin[] Skins;

		public ActiveSkins()
		{
		}

		public ActiveSkins(long playerId, short heroId, HeroSkin[] skins)
		{
			PlayerId = playerId;
			HeroId = heroId;
			Skins = skins;
		}

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref PlayerId);
			dst.Add(ref HeroId);
			dst.Add(ref Skins);
			return true;
		}
	}

	public class SelectedSkin : IDataStruct
	{
		public long playerId;
		public short skinId;

		public SelectedSkin()
		{
		}

		public SelectedSkin(long playerId, short skinId)
		{
			this.playerId = playerId;
			this.skinId = skinId;
		}

		public bool Serialize(IBinarySerializer dst)
		{
			dst.Add(ref playerId);
			dst.Add(ref skinId);
			return true;
		}
	}
}
