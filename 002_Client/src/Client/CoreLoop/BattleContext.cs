/*
 * Builds the per-battle setup objects that a caller turns into a BattleNest through
 * CreateBattleNest and asks for a loading screen type. The async context loads the mission's unit
 * descriptions and computes a topology first. It then fills a PlayerDataSet in one of two ways.
 * The first is a fixed-seed performance set. The second is the player's team, plus an enemy team
 * drawn from predefined ids or random picks that mirror the player heroes' runes, item presets and
 * spark rarity. The replay context rebuilds everything from a ReplayLog, and the sync context
 * hands server info and configured limits to a networked nest.
 */
using Client.Battle;
using Client.Battle.Untrusted;
using Client.Core;
using Client.CoreLoop;
using Client.Data.Offline;
using Client.Network;
using DBG;
using DBGConsole.DevCommands;
using Shared;
using Shared.Battle;
using Shared.Battle.Common;
using Shared.CommonData;
using Shared.Meta;
using Shared.Meta.FeaturesDescriptions;
using Shared.Protocol;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Client.CoreLoop
{
	public class AsyncBattleContext : BattleContext
	{
		/// <summary>
		/// Hero ids are used in list order, one per role in teams 1 and 2, so the list must be at
		/// least as long as the number of those roles.
		/// </summary>
		const int PERFORMANCE_TEST_RANDOM_SEED = 123451;
		static List<short> PERFORMANCE_TEST_AVAILABLE_HEROES = new List<short>{
			10,13,11,8,1,7,12,4,15,16
		};
        
		IMissionInfo missionInfo;
		IUnitDescriptions descriptions;
		PlayerDataSet playersSet;
		BattleTopology targetTopology;
		long battleId;

		BattleScriptType battleScriptType;
		MatchMakerBasketType basketType;
		int playersInTeamCount;
		
		IAvailableFeatures features;
		
		/// <summary>
		/// Shared by both public constructors, and it runs before their bodies. targetTopology and
		/// descriptions are therefore ready when the player set is filled. Sync battles are
		/// rejected by the assert.
		/// </summary>
		private AsyncBattleContext(BattleType type, BattleScriptType scriptType, MatchMakerBasketType basket, long _playerID, IMissionInfo _missionInfo, long _battleID, IAvailableFeatures _features, AsyncBattleContextFlags _flags, bool toRightTeam) : base(type, _playerID)
		{
			Diagnostics.Assert(type != BattleType.Sync);
			missionInfo = _missionInfo;
			descriptions = BattleResourcesLoader.LoadUnitDescriptions(ResourceSystem.Instance, missionInfo.PathToUnitDescription);
			battleId = _battleID;
            features = _features;
            Flags = _flags;

			battleScriptType = scriptType;
			basketType = basket;
			// The team size feeds both the topology and the upper bound on enemies created in
			// addOpponents: 3 for Duo, 5 for every other script type.
			playersInTeamCount = battleScriptType == BattleScriptType.Duo ? 3 : 5;

			targetTopology = BattleTopology.AsyncTopology(playerID, type, missionInfo.Type, playersInTeamCount, toRightTeam);
		}

		/// <summary>
		/// With the PerformanceMonitoring flag, the passed set is replaced by a fresh one.
		/// Otherwise the set is completed in place. The player's team is topped up only in the
		/// editor, and only when the player has no heroes.
		/// </summary>
		public AsyncBattleContext(BattleType type, BattleScriptType _scriptType, MatchMakerBasketType _basket, long _playerID, IMissionInfo _missionInfo, PlayerDataSet playerDataSet, long _battleID, IAvailableFeatures _features, ISparksDescriptions sparksDescriptions, IInventoryDescriptions inv, AsyncBattleContextFlags _flags, bool toRightTeam)
			: this(type, _scriptType, _basket, _playerID, _missionInfo, _battleID, _features, _flags, toRightTeam)
		{
			playersSet = playerDataSet;

			if ((_flags & AsyncBattleContextFlags.PerformanceMonitoring) != 0)
			{
				fillPlayersSetForPerformanceTest(sparksDescriptions, inv);
			}
			else
			{
                // findOrCreatePlayer inserts an empty PlayerData for the role if it is missing, so
                // Heroes.Count is always readable here.
                PlayerData playerTeamHeroes = findOrCreatePlayer(playersSet, targetTopology.GetPlayerRole(playerID));
                fillPlayersSet(UnityEngine.Application.isEditor && playerTeamHeroes.Heroes.Count == 0, sparksDescriptions, inv);
			}
		}

		/// <summary>
		/// FakeSyncPVP overload: the data set is used exactly as given, with no heroes added. The
		/// parameter order (battleID before the data set) is what tells it apart from the other
		/// public constructor.
		/// </summary>
		public AsyncBattleContext(BattleType type, BattleScriptType _scriptType, MatchMakerBasketType _basket, long _playerID, IMissionInfo _missionInfo, long battleID, PlayerDataSet playerDataSet, IAvailableFeatures _features, AsyncBattleContextFlags _flags, bool toRightTeam)
			: this(type, _scriptType, _basket, _playerID, _missionInfo, battleID, _features, _flags, toRightTeam)
		{
			Diagnostics.Assert(_missionInfo.Type == MissionType.FakeSyncPVP, "Mission {1} ({0}) has wrong type. Should be MissionType.FakeSyncPVP", _missionInfo.Uid, _missionInfo.DisplayName);
			playersSet = playerDataSet;
		}

		public long BattleID
		{
			get
			{
				return battleId;
			}
		}

		public AsyncBattleContextFlags Flags { get; private set; }

		/// <summary>
		/// Only AsyncPvP and PVE produce a nest; any other type returns null. No replay log is
		/// passed, and the FakeSyncPVP mission type is forwarded as a flag to the PVE nest.
		/// </summary>
		public override BattleNest CreateBattleNest(IBattleEventListenerPoh listener, ILogicInfoPresenterProxy logicProxy)
		{
			BattleNest nest = null;
			var trackPerformance = (Flags & AsyncBattleContextFlags.PerformanceMonitoring) != 0;
			var constructionDataBuilder = new SyncClientConstructionDataBuilder(listener);
			switch(BattleType)	
			{
				case BattleType.AsyncPvP:
				{
					nest = Mixed.CreateAsyncPvpBattleNest(this.playerID, battleScriptType, basketType, missionInfo, descriptions, playersSet, targetTopology, listener, constructionDataBuilder, logicProxy, battleId, null, trackPerformance);
					break;
				}
				case BattleType.PVE:
				{
					var pveListener = listener as IPVEBattleEventListener;

					// PVE nests need the PVE listener interface, so a listener without it fails
					// here rather than later inside the nest.
					if (pveListener == null)
					{
						throw new System.Exception("BattleStateMachine doesn't implement IPVEBattleEventListener");
					}

					nest = Mixed.CreateAsyncPveBattleNest(this.playerID, battleScriptType, basketType, missionInfo, descriptions, playersSet, targetTopology, listener, constructionDataBuilder, listener as IPVEBattleEventListener, logicProxy, battleId, null, missionInfo.Type == MissionType.FakeSyncPVP, trackPerformance);
					break;
				}
			}

			return nest;
		}

		public override LoadingScreenType LoadingScreen
		{
			get
			{
				// The mission type is checked before the battle type, so a PVE battle on a
				// FakeSyncPVP mission shows the SyncPVP screen.
				if (missionInfo.Type == MissionType.FakeSyncPVP) return LoadingScreenType.SyncPVP;
				if (BattleType == BattleType.AsyncPvP) return LoadingScreenType.AsyncPVP;
				return LoadingScreenType.PVE;
			}
		}

		public string GetLoadingImagePath()
		{
			string loadingImage = string.Empty;

			if (missionInfo != null) {
				loadingImage = this.missionInfo.PathToLoadingScreen;
			}

			return loadingImage;
		}

		/// <summary>
		/// Gives each role in teams 1 and 2 exactly one hero from the fixed list, with no runes,
		/// items or spark. All heroes use the player AI config, so both sides are built identically
		/// on every run.
		/// </summary>
		void fillPlayersSetForPerformanceTest(ISparksDescriptions sparksDescriptions, IInventoryDescriptions inv)
		{
			playersSet = new PlayerDataSet();
			var rnd = new System.Random(PERFORMANCE_TEST_RANDOM_SEED);
			var randomHeroes = GetAllHeroes(descriptions, features);
			int k = 0;
			foreach (BattleTopology.PlayerRole role in targetTopology.EnumeratePlayers())
			{
				if (role.TeamId != 1 && role.TeamId != 2)
					continue;

				var player = findOrCreatePlayer(playersSet, role);

				var srcHeroId = PERFORMANCE_TEST_AVAILABLE_HEROES[k++];
				byte[] runes = null;
				short[] items = null;
                Spark spark = null;
				var hero = CreatePlayerHero(descriptions, srcHeroId, runes, null, items, spark, true);
				player.AddHero(hero);
			}
            
		}

		/// <summary>
		/// The team roles are collected only to count them. When fixPlayerTeam is set, each slot of
		/// the player's team gets one hero popped from a single pool, so teammates never repeat a
		/// hero. Enemies are added afterwards from a separate pool.
		/// </summary>
		private void fillPlayersSet(bool fixPlayerTeam, ISparksDescriptions sparksDescriptions, IInventoryDescriptions inv)
		{
			if (playersSet == null) playersSet = new PlayerDataSet();

			var playerRole = targetTopology.GetPlayerRole(playerID);

			List<BattleTopology.PlayerRole> playersInTeamRoles = new List<BattleTopology.PlayerRole>();
			foreach (var role in targetTopology.EnumerateTeam(playerRole.TeamId))
			{
				playersInTeamRoles.Add(role);
			}
                    
			// Unseeded, so random team and enemy choices differ on each run.
			var rnd = new System.Random();
			var randomHeroes = GetAllHeroes(descriptions, features);

			{
				//add heroes for this player
				var player = findOrCreatePlayer(playersSet, playerRole);
                if (fixPlayerTeam)
                {
                    // With maxCount 1, a hero is added only if the player currently has none.
                    addRandomHeroesToPlayer(player, 1, randomHeroes, descriptions, rnd);
                    for (int i = 1; i < playersInTeamRoles.Count; i++)
                    {
	                    // Teammate roles come from async ids with the first argument true;
	                    // addOpponents uses false for the enemy side.
	                    var role = targetTopology.GetPlayerRole(BattleTopology.GetAsyncPlayerID(true, i));
                        var tempPlayer = findOrCreatePlayer(playersSet, role);
                        addRandomHeroesToPlayer(tempPlayer, 1, randomHeroes, descriptions, rnd);
                    }
                }
			}

			//add enemy team heroes

			List<PlayerHero> playerTeamHeroes = playersSet.GetTeamHeroes(playerRole);
			// isPve decides whether enemy slots past the predefined list are filled randomly or
			// left empty.
			addOpponents(playerTeamHeroes, targetTopology, descriptions, missionInfo, features, BattleTypeHelper.IsPVEScenario(BattleType, missionInfo.Type), playersSet, rnd, sparksDescriptions, inv);
		}

		/// <summary>
		/// Adds heroes until the player holds maxCount. A player already at or above maxCount gets
		/// nothing. Each pick is removed from availableHeroes.
		/// </summary>
		static void addRandomHeroesToPlayer(PlayerData player, int maxCount, List<short> availableHeroes, IUnitDescriptions descriptions, System.Random rnd)
		{
			for (int j = player.Heroes.Count; j < maxCount; j++)
			{
				var heroId = PopRandomAvailableHero(availableHeroes, rnd);
				player.Heroes.Add(CreatePlayerHero(descriptions, heroId, null, null, null, null, true));
			}
		}

		

		static PlayerData findOrCreatePlayer(PlayerDataSet playersSet, BattleTopology.PlayerRole role)
		{
			var player = playersSet.GetPlayerRoleHeroes(role);
			if (player == null)
			{
				player = new PlayerData();
				playersSet.Add(role, player);
			}
			return player;
		}

		/// <summary>
		/// Creates up to playersInTeamCount enemies. Predefined ids come first and are removed from
		/// the pool so random picks cannot repeat them. After that, non-PVE battles pick randomly
		/// while PVE stops. Each enemy gets its own PlayerData, registered under the enemy-side
		/// async role for its index.
		/// </summary>
		void addOpponents(List<PlayerHero> playerTeamHeroes, BattleTopology gameTopology, IUnitDescriptions descriptions, IMissionInfo missionInfo, IAvailableFeatures features, bool isPve, PlayerDataSet selectedHeroes, System.Random rnd, ISparksDescriptions sparksDescriptions, IInventoryDescriptions inv)
		{
			// A fresh pool, independent of the one used for the player's team, so an enemy may use
			// the same hero as a player.
			var availableHeroes = GetAllHeroes(descriptions, features);
			var i = 0;
			var preDefEnemyHeroes = missionInfo.PredefinedEnemyHeroesIds.GetEnumerator();
			List<PlayerHero> heroesInTeam = new List<PlayerHero>();
			List<UnitDescription> heroesDescriptions = new List<UnitDescription>();
			for (; i < playersInTeamCount; ++i)
			{
				short enemyHeroId;
				if (preDefEnemyHeroes.MoveNext())
				{
					enemyHeroId = preDefEnemyHeroes.Current;
					availableHeroes.Remove(enemyHeroId);
				}
				else if (!isPve)
					enemyHeroId = PopRandomAvailableHero(availableHeroes, rnd);
				else
					break;

				byte[] enemyRunes = null;
				short[] battleItemsPreset = null;
				Spark spark = null;
                
				// Only slots with a player hero at the same index are mirrored. For example, with
				// 2 player heroes and 5 slots, slots 0 and 1 copy runes, items and spark, while
				// slots 2 to 4 get none.
				if (i < playerTeamHeroes.Count)
				{
					//copy runes from corresponding player hero
					short type = playerTeamHeroes[i].HeroId;
					byte[] runes = playerTeamHeroes[i].Runes;
					Spark sparkHero = playerTeamHeroes[i].Spark;
					enemyRunes = descriptions.CopyHeroRuneBuild(runes, type, enemyHeroId);

					//add random item build
					UnitDescription unitDescription = descriptions.GetUnitDescription(type);
					int presetsCount = unitDescription.BattleItemsPresetsCount;
					if (presetsCount > 0)
					{
						int randomPreset = rnd.Next(presetsCount);
						battleItemsPreset = unitDescription.GetBattleItemsPreset(randomPreset);
					}


					//add random same rarity spark
                    if (sparkHero != null)
                    {
                        var rarity = sparksDescriptions.GetDescription(sparkHero.DescId).Rarity;
                        // Counts the enabled sparks of this rarity, draws an index, then walks the
                        // same filter to find the pick-th match. With 3 matches and pick 2, the
                        // third match is chosen. With no matches, rnd.Next(0) returns 0, nothing
                        // matches, and sparkId stays 0.
                        presetsCount = sparksDescriptions.AllSparks.Where(x => x.Enabled && x.Rarity == rarity).Count();
                        int pick = rnd.Next(presetsCount);
                        short sparkId = 0;
                        int n = 0;
                        foreach (var sparkDescription in sparksDescriptions.AllSparks)
                        {
                            if (sparkDescription.Enabled && sparkDescription.Rarity == rarity)
                            {
                                if (pick == n)
                                {
                                    sparkId = sparkDescription.Id;
                                    break;
                                }
                                n++;
                            }
                        }

                        // An id of 0 means no spark was found, so the enemy gets no spark. The
                        // copied spark keeps the player spark's level.
                        if (sparkId > 0)
                            spark = new Spark(sparkId, sparkHero.Level);
                    }
				}

				byte[] equipLevels = null;
                // Passing false gives enemies the practice-bot AI config.
                heroesInTeam.Add(CreatePlayerHero(descriptions, enemyHeroId, enemyRunes, equipLevels, battleItemsPreset, spark, false));
                heroesDescriptions.Add(descriptions.GetUnitDescription(enemyHeroId));
            }
            
            Log.d("chosen heroes {0}", heroesInTeam.Count);
            for (int r = 0; r < heroesInTeam.Count; r++)
            {
                var player = heroesInTeam[r];
                var playerData = new PlayerData();
				playerData.Heroes.Add(player);
                var role = gameTopology.GetPlayerRole(BattleTopology.GetAsyncPlayerID(false, r));
				Log.d("ADD ENEMY {0} {1}",role,player.HeroId);
				selectedHeroes.Add(role, playerData);
			}

        }

		/// <summary>
		/// Picks uniformly and removes the pick, so repeated calls never return the same entry
		/// twice. On an empty list, rnd.Next(0) returns 0 and the indexer throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		static short PopRandomAvailableHero(List<short> availableHeroes, System.Random rnd)
		{
			var i = rnd.Next(availableHeroes.Count);
			var heroId = availableHeroes[i];
			availableHeroes.RemoveAt(i);
			return heroId;
		}
		
		/// <summary>
		/// Returns the ids whose description is of the Hero class and that the features report as
		/// available, in the order the descriptions enumerate.
		/// </summary>
		static List<short> GetAllHeroes(IUnitDescriptions descriptions, IAvailableFeatures features)
		{
			var result = new List<short>();
			foreach (var item in descriptions.UnitDescriptions)
			{
				if (item.Value.ClassType == UnitClassType.Hero && features.IsHeroAvailable(item.Key))
					result.Add(item.Key);
			}
			return result;
		}
		
		static PlayerHero CreatePlayerHero(IUnitDescriptions descriptions, short heroId, byte[] runes, byte[] equipLevels, short[] battleItemsPreset, Spark spark, bool isPlayerTeam)
		{
			var aiConfig = isPlayerTeam ? AiConfiguration.PracticePlayerConfig(null) : AiConfiguration.PracticeBotsConfig(null);
			// Null or out-of-range rune builds are replaced by an empty array, so PlayerHero never
			// receives null runes.
			runes = IsRunesValid(descriptions, heroId, runes) ? runes : new byte[] { };
			return new PlayerHero(heroId, 0, 1, runes, equipLevels, battleItemsPreset, spark, aiConfig);
		}
		
		/// <summary>
		/// Each rune byte must index into the hero's rune list. For example, with 4 runes, the
		/// value 4 makes the whole build invalid.
		/// </summary>
		static bool IsRunesValid(IUnitDescriptions descriptions, short heroId, byte[] runes)
		{
			if (runes == null)
				return false;
			
			for (var i = 0; i < runes.Length; i++)
				if (descriptions.UnitDescriptions[heroId].UnitRunes.Runes.Count <= runes[i])
					return false;
			
			return true;
		}
	}

	/// <summary>
	/// Holds the battle type and the local player id, converted from its raw long into an IDLong.
	/// </summary>
	public abstract class BattleContext
	{
		protected IDLong<IClient> playerID;

		public abstract BattleNest CreateBattleNest(IBattleEventListenerPoh listener, ILogicInfoPresenterProxy logicProxy);
		public abstract LoadingScreenType LoadingScreen { get; }

		protected BattleContext(BattleType type, long _playerID)
		{
			BattleType = type;
			playerID = IDLong<IClient>.DeserializeFrom(_playerID);
		}

		public BattleType BattleType { get; private set; }
	}

	public class ReplayBattleContext : BattleContext
	{
		ReplayLog replayLog;
		IMissionInfo missionInfo;
		IUnitDescriptions descriptions;

		/// <summary>
		/// The battle type comes from the log, and the mission is looked up by the log's mission
		/// id.
		/// </summary>
		public ReplayBattleContext(long _playerID, ReplayLog _replayLog, MissionsData missionsData)
			: base(_replayLog.battleType, _playerID)
		{
			replayLog = _replayLog;
			missionInfo = missionsData.GetMission(replayLog.missionId);
			descriptions = BattleResourcesLoader.LoadUnitDescriptions(ResourceSystem.Instance, missionInfo.PathToUnitDescription);
		}

		public override BattleNest CreateBattleNest(IBattleEventListenerPoh listener, ILogicInfoPresenterProxy logicProxy)
		{
			// Views the replay as its first non-bot role. If every role is a bot, the local player
			// id is kept.
			var friendlyId = playerID;
			foreach (var role in replayLog.dataSet.PlayerRoles)
			{
				if (replayLog.battleTopology.IsPlayerBot(role))
					continue;
				
				friendlyId = replayLog.battleTopology.GetPlayerID(role);
				break;
			}
            var constructionDataBuilder = new SyncClientConstructionDataBuilder(listener);
			switch (BattleType)
			{
				// Sync replays are rebuilt through the async PvP path using the logged data set
				// and topology.
				case BattleType.Sync:
				case BattleType.AsyncPvP:
				{
					return Mixed.CreateAsyncPvpBattleNest(friendlyId, replayLog.scriptType, replayLog.basketType, missionInfo, descriptions, replayLog.dataSet, replayLog.battleTopology, listener, constructionDataBuilder, logicProxy, replayLog.battleId, replayLog, false);
				}
				case BattleType.PVE:
				{
					var pveListener = listener as IPVEBattleEventListener;
					if (pveListener == null)
						throw new Exception("BattleStateMachine doesn't implement IPVEBattleEventListener");

					// Fake-sync handling and performance tracking are both off for replays.
					return Mixed.CreateAsyncPveBattleNest(friendlyId, replayLog.scriptType, replayLog.basketType, missionInfo, descriptions, replayLog.dataSet, replayLog.battleTopology, listener, constructionDataBuilder,  listener as IPVEBattleEventListener, logicProxy, replayLog.battleId, replayLog, false, false);
				}
				default:
				{
					return null;
				}
			}
		}

		public override LoadingScreenType LoadingScreen
		{
			get
			{
				return LoadingScreenType.PVE;
			}
		}
	}

	public class SyncBattleContext : BattleContext
	{
		readonly ServerInfo mServerInfo;

		public SyncBattleContext(long playerID, ServerInfo serverInfo) : base(BattleType.Sync, playerID)
		{
			mServerInfo = serverInfo;
		}

		public override BattleNest CreateBattleNest(IBattleEventListenerPoh listener, ILogicInfoPresenterProxy logicProxy)
		{
			// A negative configured prediction limit is clamped to zero; for example, -50 ms
			// becomes 0.
			DeltaTime predictionLimit = DeltaTime.Max(DeltaTime.Zero, DeltaTime.FromMiliseconds(GameConfig.GetInstance().predictionLimit.Data));
			var predictionErrorLimit = GameConfig.GetInstance().predictionErrorLimit.Data;
			var constructionDataBuilder = new SyncClientConstructionDataBuilder(listener);
			return new SyncBattleNestPoh(new SyncBattleParamsProvider(), ResourceSystem.Instance, mServerInfo, playerID, listener, constructionDataBuilder, logicProxy, predictionLimit, predictionErrorLimit, Director.Instance.GameConfig.battleDisconnectTimeout.Data, Director.Instance.GameConfig.socketConnectTimeout.Data);
		}

		public override LoadingScreenType LoadingScreen
		{
			get
			{
				return LoadingScreenType.SyncPVP;
			}
		}
	}

	
}
