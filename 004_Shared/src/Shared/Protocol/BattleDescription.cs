/*
 * What the battle server tells a client in PrepareForBattle: the battle's id, the client's role
 * in it, the teams (topology), the arena (which picks the mission, hence the map and the unit
 * descriptions), each player's heroes, and the resources the battle will use. Serialize writes
 * them in that order.
 */
using Shared.BinarySerializer;
using Shared.Battle;

namespace Shared.Protocol
{
	public class BattleDescription : IDataStruct
	{
		private long mBattleId;
		private BattleTopology.PlayerRole mRole = BattleTopology.PlayerRole.InvalidRole;
		private BattleTopologyModel mTopology;
		private int mArenaId;
		private PlayerDataSet mPlayersData;
		private ResourcesList mRequiredResources;

		public BattleDescription()
		{
		}

		public BattleDescription(long battleId, BattleTopology.PlayerRole role, BattleTopologyModel topology, int arenaId, PlayerDataSet playersData, ResourcesList requiredResources)
		{
			mBattleId = battleId;
			mRole = role;
			mTopology = topology;
			mArenaId = arenaId;
			mPlayersData = playersData;
			mRequiredResources = requiredResources;
		}

		public long BattleId { get { return mBattleId; } }
		public BattleTopology.PlayerRole Role { get { return mRole; } }
		public BattleTopologyModel Topology { get { return mTopology; } }
		public int ArenaId { get { return mArenaId; } }
		public PlayerDataSet PlayersData { get { return mPlayersData; } }
		public ResourcesList RequiredResources { get { return mRequiredResources; } }

		public bool Serialize(IBinarySerializer saver)
		{
			saver.Add(ref mBattleId);
			saver.Add(ref mRole);
			saver.Add(ref mTopology);
			saver.Add(ref mArenaId);
			saver.Add(ref mPlayersData);
			saver.Add(ref mRequiredResources);
			return true;
		}
	}
}
