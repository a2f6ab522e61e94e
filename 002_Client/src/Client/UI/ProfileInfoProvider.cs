namespace Client.UI
{
	using System;
	using System.Collections.Generic;

	using Shared;
	using Shared.Protocol;
	using MetaGame;
	using Meta.Client.Network;
#if PROFILE_OTHER_SECTIONS
	using Meta.Client.StaticSettings;
#endif
	using Shared.BinarySerializer;
	using Client.Network;

	/// <summary>
	/// Provides player profile information to GUI systems. Internally caches each asked info;
	/// </summary>
	public partial class ProfileInfoProvider : IProfileInfoProvider, INetworkResponseListener
	{
		private List<SectionInfoCollection> _profileCollections;
		private readonly IContextHolder _contextHelper;
		private readonly bool _useFakeData;
		//--------------------------------------------------------------------------------
		#region Constructor methods

		/// <summary>
		/// Initializes a new instance of the <see cref="ProfileInfoProvider"/> class.
		/// </summary>
		/// <param name="contextHelper">Context helper is needed to extract hero names from heroID during processing</param>
		public ProfileInfoProvider(IContextHolder contextHelper)
		{
			_contextHelper = contextHelper;
			_profileCollections = new List<SectionInfoCollection>();

			// Decided once at construction; if the meta connection comes up later, this instance
			// still keeps the value it started with.
			_useFakeData = !NetworkLayer.Instance.IsMetaConnected;
		}

		#endregion
		//--------------------------------------------------------------------------------
		#region Network responses wait methods
#if PROFILE_OTHER_SECTIONS
		// The heroes, account, achievements and karma sections, compiled only with
		// PROFILE_OTHER_SECTIONS; RequestInfo asks for the rates (Stats) alone.
		//--------------------------------
		//  HEROES
		//--------------------------------
		private void HandleHeroesResponse(long playerID, IDataStruct response)
		{
			ProfileHeroesResponse res = response as ProfileHeroesResponse;

			if (res == null)
			{
				return;
			}

			PlayerProfileHeroesSectionInfo heroesSectionInfo = new PlayerProfileHeroesSectionInfo();

			for (int heroIdx = 0, heroCount = res.Heroes.Length; heroIdx < heroCount; heroIdx++)
			{
				ProfileHero heroData = res.Heroes[heroIdx];
				PlayerProfileHeroInfo heroInfo = new PlayerProfileHeroInfo();

				heroInfo.heroID = heroData.HeroId;
				heroInfo.gamesCount = heroData.GamesCount;
				heroInfo.winCount = heroData.WinsCount;
				heroInfo.killCount = heroData.KillsCount;
				heroInfo.deathCount = heroData.DeathsCount;
				heroInfo.assistCount = heroData.AssistsCount;
				heroInfo.mvpCount = heroData.MvpsCount;

				// The hero level comes from converting the hero data to LevelData, the same
				// conversion used for the account level.
				heroInfo.heroLevel = ((PlayerContext.LevelData)heroData).Level;
				// This throws if the hero ID has no unit description, and then none of the heroes
				// are stored.
				heroInfo.heroName = _contextHelper.HeroInfoProvider.HeroDescription.GetUnitDescription(heroData.HeroId).DisplayName;

				heroesSectionInfo.heroes.Add(heroInfo);
			}

			SetSectionInfo(playerID, PlayerProfileSectionType.Heroes, heroesSectionInfo);
			Log.i("Protocol.ProfileHeroes: {0}", res);
		}

		//--------------------------------
		//  ACCOUNT
		//--------------------------------
		private void HandleAccountResponse(long playerId, IDataStruct response)
		{
			ProfileAccountResponse res = response as ProfileAccountResponse;

			if (res != null)
			{
				PlayerContext.LevelData levelData = (PlayerContext.LevelData)res;
				// Experience inside the level is shown only when the level has a positive span.
				// Otherwise both values are 0, so the bar has no zero-width range. For example,
				// start 1000, end 1500, experience 1200 gives 200 of 500.
				bool containsExp = levelData.ExperienceStartLevel < levelData.ExperienceEndLevel;
				PlayerProfileAccountSectionInfo accountSectionInfo = new PlayerProfileAccountSectionInfo
				{
					playerID = res.PlayerId,
					playerName = res.PlayerName,
					accountType = res.AccountType,
					playerLevel = levelData.Level,
					avatarID = res.AvatarDescId,
					playerCurrExp = containsExp ? levelData.Experience - levelData.ExperienceStartLevel : 0,
					playerLevelExp = containsExp ? levelData.ExperienceEndLevel - levelData.ExperienceStartLevel : 0,
					totalGamesCount = res.SyncPvpWins + res.SyncPvpDefeats + res.SyncPvpLeaves,
					totalWinCount = res.SyncPvpWins,
					timePlayed = (int)TimeSpan.FromSeconds(res.TimeOnline).TotalHours,
					relationshipStatus = res.FriendStatus,
					ownedHeroesCount = res.HeroesCount,
					achievementsCount = res.AchievementsCount,
					skinsCount = res.SkinsCount,
					topHeroesIds = res.TopHeroesIds,
					lastAchivements = res.LastAchivements,
					rankedCurrentStats = res.LeagueCurrentStats,
					rankedBestStats = res.LeagueBestStats
				};

				SetSectionInfo(playerId, PlayerProfileSectionType.Account, accountSectionInfo);
			}

			// This is logged even when the cast fails, so res may be null here.
			Log.i("Protocol.ProfileRates: {0}", res);
		}

#endif
		//--------------------------------
		//  STATS
		//--------------------------------
		private void HandleRatesResponse(long playerID, IDataStruct response)
		{
			ProfileRatesResponse res = response as ProfileRatesResponse;

			if (res != null)
			{
				PlayerProfileRatesSectionInfo ratesSectionInfo = new PlayerProfileRatesSectionInfo
				{
					totalKillsCount = res.KillsCount,
					totalDeathCount = res.DeathsCount,
					totalAssistsCount = res.AssistsCount,
					archonsKillsCount = res.RoshanKillCount,
					queenKillsCount = res.SpiderKillCount,
					winMVPCount = res.MvpWinCount,
					loseMVPCount = res.MvpDefeatCount,
					doubleKillsCount = res.DoubleKillCount,
					tripleKillsCount = res.TripleKillCount,
					maxKillsCount = res.MaxBattleKills,
					maxKillingSpree = res.MaxKillingSpree,
					winStreak = res.MaxWinStreakCount,
					towersCount = res.TowersKillCount,
					diagrammaValues = new float[]
					{
						res.ExperienceSiege,
						res.Kda,
						res.ExperienceRoshan,
						res.ExperienceDefense,
						res.ExperienceJungle,
					},
				};

				SetSectionInfo(playerID, PlayerProfileSectionType.Stats, ratesSectionInfo);
			}

			Log.i("Protocol.ProfileRates: {0}", res);
		}

#if PROFILE_OTHER_SECTIONS
		//--------------------------------
		//  ACHIEVEMENTS
		//--------------------------------
		private void HandleAchievementsResponse(long playerID, IDataStruct response)
		{
			ProfileAchievementsResponse res = response as ProfileAchievementsResponse;

			if (res == null)
			{
				return;
			}

			PlayerProfileAchievementsSectionInfo achievementsSectionInfo = new PlayerProfileAchievementsSectionInfo();
			achievementsSectionInfo.achievements = new List<Client.CoreLoop.Achievement>();

			for (int achievmentIdx = 0, achievmentCount = res.Achievements.Length; achievmentIdx < achievmentCount; achievmentIdx++)
			{
				achievementsSectionInfo.achievements.Add(new Client.CoreLoop.Achievement(res.Achievements[achievmentIdx]));
			}

			SetSectionInfo(playerID, PlayerProfileSectionType.Achievements, achievementsSectionInfo);
			Log.i("Protocol.ProfileAchievements: {0}", res);
		}

		//--------------------------------
		//  KARMA
		//--------------------------------
		private void HandleKarmaResponse(long playerId, IDataStruct response = null)
		{
			// A null response means the placeholder karma path. A response of the wrong type
			// stores nothing, and any waiting callback stays pending.
			if (response != null)
			{
				ProfileKarmaResponse res = response as ProfileKarmaResponse;

				if (res != null)
				{
					// The order of these strings is the order of HelpParameters, and the fake
					// branch fills the same 19 slots. The fixed indexes need at least three AFK
					// and four report punishment entries, or an index exception is thrown.
					string[] help =
					{
						res.InitialKarma.ToString(),
						res.AfkPunishments[0].KarmaLoss.ToString(),
						(res.AfkPunishments[0].MinCount/60).ToString(),
						res.AfkPunishments[1].KarmaLoss.ToString(),
						(res.AfkPunishments[1].MinCount/60).ToString(),
						res.AfkPunishments[2].KarmaLoss.ToString(),
						(res.AfkPunishments[2].MinCount/60).ToString(),
						res.ReportsPunishments[0].KarmaLoss.ToString(),
						res.ReportsPunishments[1].KarmaLoss.ToString(),
						res.ReportsPunishments[2].KarmaLoss.ToString(),
						res.ReportsPunishments[3].KarmaLoss.ToString(),
						res.RankedAdditionalLoss.ToString(),
						res.PvpFinish.ToString(),
						res.PracticeFinish.ToString(),
						res.LoginBonus.ToString(),
						res.ReportPerDayLimit.ToString(),
						res.KarmaForReward.ToString(),
						res.KarmaWhenRankedDisable.ToString(),
						res.KarmaWhenPvpDisable.ToString()
					};
					PlayerProfileKarmaSectionInfo karmaSectionInfo = new PlayerProfileKarmaSectionInfo
					{
						CurrentValue = res.Karma,
						BorderValue1 = res.KarmaWhenPvpDisable,
						BorderValue2 = res.KarmaWhenRankedDisable,
						BorderValue3 = res.KarmaForReward,
						AfkMin = res.AbandonMatchPenalty.Min,
						AfkMax = res.AbandonMatchPenalty.Max,
						ReportedMin = res.ReportPenalty.Min,
						ReportedMax = res.ReportPenalty.Max,
						FinishPvp = res.PvpFinish,
						FinishPractice = res.PracticeFinish,
						FinishWeek = res.LoginBonus,
						HelpParameters = help,
					};

					SetSectionInfo(playerId, PlayerProfileSectionType.Karma, karmaSectionInfo);
				}
			}
			else
			{
				// The placeholder help holds the numbers 1 to 19, one per slot of the real layout,
				// so the help text can still be formatted.
				string[] help = new string[19];

				for (int i = 0, cnt = 19; i < cnt; ++i)
				{
					help[i] = (i + 1).ToString();
				}

				PlayerProfileKarmaSectionInfo karmaSectionInfo = new PlayerProfileKarmaSectionInfo
				{
					CurrentValue = UnityEngine.Random.Range(0, 101),
					BorderValue1 = UnityEngine.Random.Range(0, 33),
					BorderValue2 = UnityEngine.Random.Range(33, 66),
					BorderValue3 = UnityEngine.Random.Range(66, 101),
					AfkMin = UnityEngine.Random.Range(0, 50),
					AfkMax = UnityEngine.Random.Range(50, 101),
					ReportedMin = UnityEngine.Random.Range(0, 50),
					ReportedMax = UnityEngine.Random.Range(50, 101),
					FinishPvp = UnityEngine.Random.Range(0, 101),
					FinishPractice = UnityEngine.Random.Range(0, 101),
					FinishWeek = UnityEngine.Random.Range(0, 101),
					HelpParameters = help,
				};

				SetSectionInfo(playerId, PlayerProfileSectionType.Karma, karmaSectionInfo);
			}
		}

#endif
		#region Support methods

		/// <summary>
		/// This clears the cached value and fires any waiting callback with null. It does nothing
		/// if the section or the player has never been seen.
		/// </summary>
		private void SetNullSectionInfo(long playerID, PlayerProfileSectionType type)
		{
			int containerIdx = _profileCollections.FindIndex(x => x.Type == type);
			SectionInfoCollection collection = null;

			if (containerIdx < 0)
			{
				return;
			}

			collection = _profileCollections[containerIdx];

			SectionRecord record = collection.GetRecord(playerID);

			if (record == null)
			{
				return;
			}

			record.Info = null;
		}

		/// <summary>
		/// This creates the section collection and the player record on demand, so a response that
		/// arrives without an earlier request is still cached.
		/// </summary>
		private void SetSectionInfo(long playerID, PlayerProfileSectionType type, PlayerProfileSectionInfo info)
		{
			int containerIdx = _profileCollections.FindIndex(x => x.Type == type);
			SectionInfoCollection collection = null;

			if (containerIdx >= 0)
			{
				collection = _profileCollections[containerIdx];
			}
			else
			{
				collection = new SectionInfoCollection(type);
				_profileCollections.Add(collection);
			}

			SectionRecord record = collection.GetRecord(playerID);

			if (record == null)
			{
				record = collection.AddRecord(playerID);
			}

			record.Info = info;
		}

		/// <summary>
		/// This holds one player's cached value for one section, together with at most one screen
		/// waiting for it.
		/// </summary>
		private class SectionRecord
		{
			private readonly long _playerID;

			private PlayerProfileSectionInfo _info;
			private Action<PlayerProfileSectionInfo> _callback;
			
			public SectionRecord(long playerID)
			{
				_playerID = playerID;

				Reset();
			}

			public long PlayerID
			{
				get {	return _playerID;		}
			}

			public PlayerProfileSectionInfo Info
			{
				get
				{
					return _info;
				}
				// Setting Info fires the pending callback at most once and then drops it, so each
				// waiting screen is answered by the first value stored, including null.
				set
				{
					_info = value;

					if (_callback != null)
					{
						_callback(_info);
					}

					_callback = null;
				}
			}

			public Action<PlayerProfileSectionInfo> Callback
			{
				set { _callback = value;	}
			}

			public void Reset()
			{
				_info = null;
				_callback = null;
			}
		}

		private class SectionInfoCollection
		{
			private readonly PlayerProfileSectionType _type;
			private List<SectionRecord> _records;

			public SectionInfoCollection(PlayerProfileSectionType sectionType)
			{
				_type = sectionType;

				_records = new List<SectionRecord>();
			}

			//--------------------------------------------------------------------------------
			#region Public methods

			public PlayerProfileSectionType Type
			{
				get { return _type; }
			}

			public SectionRecord GetRecord(long playerID)
			{
				SectionRecord record = null;

				for (int recordIdx = 0, recordCount = _records.Count; recordIdx < recordCount; recordIdx++)
				{
					if (_records[recordIdx].PlayerID == playerID)
					{
						record = _records[recordIdx];
						break;
					}
				}
				return record;
			}

			/// <summary>
			/// Calling this twice for the same player returns the existing record, so there is at
			/// most one record per player.
			/// </summary>
			public SectionRecord AddRecord(long playerID)
			{
				SectionRecord record = GetRecord(playerID);

				if (record == null)
				{
					record = new SectionRecord(playerID);
					_records.Add(record);
				}
				return record;
			}

			/// <summary>
			/// Records are reset before they are dropped, so pending callbacks are released even if
			/// a record is still referenced elsewhere.
			/// </summary>
			public void Reset()
			{
				for (int recordIdx = 0, recordCount = _records.Count; recordIdx < recordCount; recordIdx++)
				{
					_records[recordIdx].Reset();
				}
				_records.Clear();
			}

			#endregion
		}
		#endregion

		#endregion
		//--------------------------------------------------------------------------------
		#region IProfileInfoProvider members

		void IProfileInfoProvider.Reset()
		{
			// History collections are skipped by the per-record reset, but the Clear below still
			// drops them from the cache, so their records remain untouched only for anyone who
			// holds them elsewhere.
			for (int collectionIdx = 0, collectionCount = _profileCollections.Count; collectionIdx < collectionCount; collectionIdx++)
			{
				if (_profileCollections[collectionIdx].Type == PlayerProfileSectionType.History)
				{
					continue;
				}

				// Resetting each record first clears any pending callback, so screens waiting on a
				// reset section are not answered later.
				_profileCollections[collectionIdx].Reset();
			}
			_profileCollections.Clear();
		}
		
		void IProfileInfoProvider.ResetSection(PlayerProfileSectionType type)
		{
			for (int collectionIdx = 0, collectionCount = _profileCollections.Count; collectionIdx < collectionCount; collectionIdx++)
			{
				if (_profileCollections[collectionIdx].Type == type)
				{
					_profileCollections[collectionIdx].Reset();
					break;
				}
			}
		}

		/// <summary>
		/// This answers at once from the cache if the data is there. Otherwise it stores the
		/// callback and asks for the data, and the callback runs when SetSectionInfo or
		/// SetNullSectionInfo stores it.
		/// </summary>
		void IProfileInfoProvider.GetSectionInfo(long playerID, PlayerProfileSectionType type, Action<PlayerProfileSectionInfo> callback)
		{
			// Negative player IDs are ignored, and the callback is never invoked for them.
			if(playerID <0)
				return;
			int containerIdx = _profileCollections.FindIndex(x => x.Type == type);
			SectionInfoCollection collection = null;

			if (containerIdx >= 0)
			{
				collection = _profileCollections[containerIdx];
			}
			else
			{
				collection = new SectionInfoCollection(type);
				_profileCollections.Add(collection);
			}

			SectionRecord record = collection.GetRecord(playerID);

			if (record == null)
			{
				record = collection.AddRecord(playerID);
			}

			// A record whose Info is null counts as not loaded, so a section cleared through
			// SetNullSectionInfo is requested again on the next call.
			if (record.Info != null)
			{
				callback(record.Info);
			}
			else
			{
				// Only one callback is kept per record, so a second request for the same player
				// and section before the answer arrives replaces the first waiter, and that screen
				// never gets called back.
				record.Callback = callback;
				RequestInfo(playerID, type);
			}
		}

		#endregion
	}
}
