/*
 * The heroes each player brings to a battle: PlayerDataSet maps a player's role to its PlayerData,
 * which holds the player's name and lists the player's heroes (PlayerHero: the hero's description id, skin, level, the runes
 * chosen, equipment levels and the battle items preset). The battle description carries it to
 * the client; a local battle builds it itself. Each reads and writes itself in binary.
 */
using System.Collections.Generic;
using Shared.BinarySerializer;

namespace Shared.Battle
{
	public class PlayerHero : IDataStruct
	{
		private short mHeroId;
		private short mSkinId;
		private int mLevel;
		private byte[] mRunes;
		private byte[] mEquipLevels;
		private short[] mBattleItems;

		public PlayerHero()
		{
		}

		public PlayerHero(short heroId, short skinId, int level, byte[] runes, byte[] equipLevels, short[] battleItems)
		{
			mHeroId = heroId;
			mSkinId = skinId;
			mLevel = level;
			mRunes = runes;
			mEquipLevels = equipLevels;
			mBattleItems = battleItems;
		}

		public short HeroId { get { return mHeroId; } }
		public short SkinId { get { return mSkinId; } }
		public int Level { get { return mLevel; } }
		public byte[] Runes { get { return mRunes; } }
		public byte[] EquipLevels { get { return mEquipLevels; } }
		public short[] BattleItems { get { return mBattleItems; } }

		public bool Serialize(IBinarySerializer saver)
		{
			saver.Add(ref mHeroId);
			saver.Add(ref mSkinId);
			saver.Add(ref mLevel);
			saver.Add(ref mRunes);
			saver.Add(ref mEquipLevels);
			saver.Add(ref mBattleItems);
			return true;
		}
	}

	public class PlayerData : IDataStruct
	{
		private List<PlayerHero> mHeroes = new List<PlayerHero>();
		private string mName = string.Empty;

		public PlayerData()
		{
		}

		public List<PlayerHero> Heroes { get { return mHeroes; } }

		/// <summary>
		/// The player's name, as the battle's scoreboard shows it.
		/// </summary>
		public string Name { get { return mName; } set { mName = value ?? string.Empty; } }

		public void AddHero(PlayerHero hero)
		{
			mHeroes.Add(hero);
		}

		public bool Serialize(IBinarySerializer saver)
		{
			saver.Add(ref mHeroes);
			if (mHeroes == null)
				mHeroes = new List<PlayerHero>();
			saver.Add(ref mName);
			return true;
		}
	}

	public class PlayerDataSet : IDataStruct
	{
		private readonly List<BattleTopology.PlayerRole> mRoles = new List<BattleTopology.PlayerRole>();
		private readonly Dictionary<BattleTopology.PlayerRole, PlayerData> mPlayers = new Dictionary<BattleTopology.PlayerRole, PlayerData>();

		public PlayerDataSet()
		{
		}

		/// <summary>
		/// The roles in the order they were added.
		/// </summary>
		public IEnumerable<BattleTopology.PlayerRole> PlayerRoles { get { return mRoles; } }

		/// <summary>
		/// Adds the player, or replaces the data of a role already there.
		/// </summary>
		public void Add(BattleTopology.PlayerRole role, PlayerData data)
		{
			if (!mPlayers.ContainsKey(role))
				mRoles.Add(role);
			mPlayers[role] = data;
		}

		/// <summary>
		/// Null when the role has no data.
		/// </summary>
		public PlayerData GetPlayerRoleHeroes(BattleTopology.PlayerRole role)
		{
			PlayerData data;
			return mPlayers.TryGetValue(role, out data) ? data : null;
		}

		/// <summary>
		/// The heroes of every player of the role's team, player by player.
		/// </summary>
		public List<PlayerHero> GetTeamHeroes(BattleTopology.PlayerRole role)
		{
			var heroes = new List<PlayerHero>();
			foreach (var player in mRoles)
			{
				if (player.TeamId == role.TeamId)
					heroes.AddRange(mPlayers[player].Heroes);
			}
			return heroes;
		}

		public bool Serialize(IBinarySerializer saver)
		{
			int count = mRoles.Count;
			saver.Add(ref count);
			if (saver.isReader())
			{
				mRoles.Clear();
				mPlayers.Clear();
				for (int i = 0; i < count; ++i)
				{
					var role = BattleTopology.PlayerRole.InvalidRole;
					PlayerData data = null;
					saver.Add(ref role);
					saver.Add(ref data);
					Add(role, data ?? new PlayerData());
				}
			}
			else
			{
				for (int i = 0; i < count; ++i)
				{
					var role = mRoles[i];
					var data = mPlayers[role];
					saver.Add(ref role);
					saver.Add(ref data);
				}
			}
			return true;
		}
	}
}
