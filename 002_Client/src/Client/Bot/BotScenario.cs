/*
 * Runs the whole load test. Process creates the requested number of guest accounts, and each
 * account's callbacks chain into login, a scheduled metagame disconnect, metagame checks and
 * joining a battle. Service must be called every frame: it pumps every metagame connection, battle
 * network and battle, then runs timed tasks. Lists of pending HTTP requests, connections and
 * battles shrink as callbacks fire, and the Check methods set IsFinished when one empties under
 * the matching startup settings. With the meta loop a bot logs in again on the same connection
 * after each metagame disconnect, for the RepeatTest period from the start (0: for ever).
 */
using System.Collections;
using System.Collections.Generic;
using Client.Battle;
using Meta.Client.Network;
using Network.Core;
using Shared;
using static Shared.Battle.Common;
using Shared.CommonData;
using static Shared.Meta.ItemMall;
using Shared.Protocol;
using UnityEngine;
using Network;
using Client.Network;

namespace Client.Bot
{
	class BotScenario : IBotTaskQueue
		, IContextVariables
	{
		readonly List<IMetaNetwork> mMetaService = new List<IMetaNetwork>();
		readonly List<BattleNest> mBattleService = new List<BattleNest>();
		readonly List<BotBattleBlackBox> mBattles = new List<BotBattleBlackBox>();
		/// <summary>
		/// Pending guest-creation and login requests, removed in their success or error callback.
		/// </summary>
		readonly List<object> mHttpTests = new List<object>();
		readonly Shared.CommonData.Descriptions mDescriptions;
		readonly int mBotsCount;
		bool mFinished;
		readonly IStartupData mStartupData;
		/// <summary>
		/// Changed only after the task loop in Service; new tasks wait in mTaskForAdd and finished
		/// ones in mTaskForRemove, since changing a LinkedList during foreach throws.
		/// </summary>
		readonly LinkedList<BaseBotMetaCommandTimered> mBotTasks = new LinkedList<BaseBotMetaCommandTimered>();
		readonly List<BaseBotMetaCommandTimered> mTaskForRemove = new List<BaseBotMetaCommandTimered>(1024);
		readonly List<BaseBotMetaCommandTimered> mTaskForAdd= new List<BaseBotMetaCommandTimered>(1024);

		readonly DeltaTime mMetaLoopPeriod;
		DeltaTime mElapsed = DeltaTime.Zero;

		public BotScenario(int botsCount, Descriptions desc, IStartupData startupData)
		{
			mDescriptions = desc;
			mStartupData = startupData;
			mBotsCount = botsCount;
			mMetaLoopPeriod = startupData.TestOffset(BotStarter.DelayTest.RepeatTest);
		}

		bool MetaLoopRunning
		{
			get { return mStartupData.MetaLoop && (mMetaLoopPeriod == DeltaTime.Zero || mElapsed < mMetaLoopPeriod); }
		}

		#region IBotTaskQueue
		public bool IsFinished
		{
			get
			{
				return mFinished;
			}
		}
		#endregion

		#region IContextVariables
		readonly Dictionary<string, object> mVariables = new Dictionary<string, object>();

		public void SetVar(string var, object value)
		{
			mVariables[var] = value;
		}

		/// <summary>
		/// A missing name and a stored null both return null.
		/// </summary>
		public object GetVar(string var)
		{
			object o;
			if (mVariables.TryGetValue(var, out o))
				return o;
			return null;
		}
		#endregion

		public void AddTask(BaseBotMetaCommand cmd, DeltaTime offset)
		{
			// The task joins mBotTasks only at the end of the next or current Service call, so a
			// task queued from a running task's callback never runs in that same pass and its
			// countdown starts on the following call.
			mTaskForAdd.Add(new BaseBotMetaCommandTimered(cmd, offset));
		}

		public void Service(DeltaTime deltaTime)
		{
			mElapsed = mElapsed + deltaTime;
			for (int i = 0; i < this.mMetaService.Count; ++i)
			{
				mMetaService[i].Service();
			}

			for (int i = 0; i < this.mBattleService.Count; ++i)
			{
				mBattleService[i].Service(BattleNest.ServiceType.SendReceive);
			}

			for (int i = 0; i < this.mBattles.Count; ++i)
			{
				mBattles[i].Service(deltaTime);
			}

			// Each waiting task's timer advances here; a task whose timer has run out is processed
			// and then queued for removal.
			foreach (var task in this.mBotTasks)
			{
				if (task == null || !task.CanProcess(deltaTime))
				{
					continue;
				}

				try
				{
					task.Process();
				}
				finally
				{
					// finally queues the task for removal even when Process throws.
					mTaskForRemove.Add(task);
				}
			}

			for (int i = 0; i < mTaskForRemove.Count; i++)
			{
				mBotTasks.Remove(mTaskForRemove[i]);
			}

			mTaskForRemove.Clear();

			for (int i = 0; i < mTaskForAdd.Count; i++)
			{
				mBotTasks.AddLast(mTaskForAdd[i]);
			}

			mTaskForAdd.Clear();
		}

		public void Destroy()
		{
			for (int i = 0; i < mBattles.Count; ++i)
			{
				mBattles[i].Destroy();
			}
		}

		/// <summary>
		/// Unity coroutine that yields between accounts, spreading account creation over frames
		/// instead of starting every bot at once.
		/// </summary>
		public IEnumerator Process()
		{
			for (int i = 0; i < mBotsCount; ++i)
			{
				Debug.LogFormat("Start {0} bot.", i);
				CreateNewAccount();
				yield return new WaitForSeconds(0.001f);
			}
		}

		#region Callbacks

		void OnHttpErrorCallback(string error, object sender)
		{
			mHttpTests.Remove(sender);
			// Called only from this error callback, so the list emptying after successful requests
			// never ends the run.
			CheckFinishHttpScenario();
		}

		void OnMetagameDisconnect(DisconnectExtraData data, long playerId, IMetaNetwork meta)
		{
			Log.e("Metagame disconnected for pid {0} with reason {1}", playerId, data.CloseReason);
			// A bot of the running meta loop logs in again on this connection, which stays in service.
			if (!MetaLoopRunning)
				mMetaService.Remove(meta);
			CheckFinishMetaScenario();
		}

		void OnEndBattleCallback(IBattle battle, BattleNest battleNet, CloseReason reason)
		{
			mBattleService.Remove(battleNet);
			CheckFinishBattleNetworkScenario();

			// The index advances only when nothing is removed, so adjacent matches are all
			// removed.
			for (int i = 0; i < mBattles.Count;)
			{
				if (mBattles[i].IsMyBattle(battle))
				{
					mBattles.RemoveAt(i);
				}
				else
				{
					++i;
				}
			}
			CheckFinishBattleScenario();
		}

		void OnBeginBattleCallback(IBattle battle, BotAICommandGenerator gen)
		{
			this.mBattles.Add(new BotBattleBlackBox(battle, gen));
		}

		#endregion // Callbacks

		#region Utils

		void CheckFinishBattleScenario()
		{
			// Ends only when no battles remain and metagame checks are off.
			if (mBattles.Count == 0 && !mStartupData.EnabledMeta)
			{
				mFinished = true;
			}
		}

		void CheckFinishMetaScenario()
		{
			// Ends only when no metagame connection remains, battles are off and the login loop is
			// off or over.
			if (mMetaService.Count == 0 && !mStartupData.EnabledBattle && !MetaLoopRunning)
			{
				mFinished = true;
			}
		}

		void CheckFinishBattleNetworkScenario()
		{
			// Any moment with no battle network left ends the run, regardless of settings.
			if (this.mBattleService.Count == 0)
			{
				mFinished = true;
			}
		}

		void CheckFinishHttpScenario()
		{
			if (this.mHttpTests.Count == 0)
			{
				mFinished = true;
			}
		}

		void CreateNewAccount()
		{
			// On success the callback gets the new player id and session id; the session id
			// becomes the context's AccountKey.
			var createGuestTest = new CreateGuest(mStartupData.AuthHost
				, (playerId, sessionId, createSender) =>
				{
					Debug.LogFormat("Account created: {0}", playerId);
					mHttpTests.Remove(createSender);

					// A connection of its own: the network layer's CreateMetaNetwork stops the one it
					// made before, which may be another bot's, already logging in.
					var config = GameConfig.GetInstance();
					var meta = new MetaNetwork(playerId, config.MetaDisconnectTimeout, config.socketConnectTimeout.Data, new global::Network.ResponseWaiter());
					// The lambda captures this playerId and meta, so a disconnect removes exactly
					// this connection.
					meta.OnDisconnect = (msg) => OnMetagameDisconnect(msg, playerId, meta);
					mMetaService.Add(meta);
					var context = new BotClientContext(playerId, meta, sessionId, this, this, mDescriptions, mStartupData);
					new PlayerContextTestClass(meta);
					ProcessLogin(context);
				}
				, OnHttpErrorCallback);

			mHttpTests.Add(createGuestTest);
		}

		void ProcessLogin(BotClientContext context)
		{
			var login = new Login(context, (loginSender) =>
			{
				mHttpTests.Remove(loginSender);
				// A disconnect is scheduled after every login; with MetaLoop its callback logs in
				// again, and each such login also queues the metagame checks and battle join anew.
				ProcessDisconnect(context);
				if (context.StartupData.EnabledMeta)
					ProcessMetaTests(context);

				if (context.StartupData.EnabledBattle)
					ProcessJoinBattle(context);

				Log.i("Meta created for pid {0}", context.PlayerID);
			},
				OnHttpErrorCallback);
			mHttpTests.Add(login);
		}

		void ProcessMetaTests(BotClientContext context)
		{
			ProcessRenamePlayer(context);
			ProcessPurchase(context);
			ProcessFriendsTest(context);
			ProcessRewardsTest(context);
			ProcessQuestsTest(context);
		}

		void ProcessRenamePlayer(BotClientContext context)
		{
			AddTask(new RenamePlayer(context, () => { })
				, mStartupData.TestOffset(BotStarter.DelayTest.Rename));
		}

		void ProcessPurchase(BotClientContext context)
		{
			// Fetches the purchasable boxes first, then hands them to the hero purchase chain.
			AddTask(new DoAllPurchases.GetAllPurchaseBoxes(context, boxes => { ProcessUnlockHeroes(context, boxes); })
				, mStartupData.TestOffset(BotStarter.DelayTest.Purchase));
		}

		void ProcessUnlockHeroes(BotClientContext context, Product[] boxes)
		{
			// j never changes, so each rune purchase waits the plain UnlockRunes offset.
			int j = 1;
			AddTask(new DoAllPurchases.PurchaseHeroes(context, boxes
				, (short purchasedHeroId) =>
				{
					// Queued once per hero the purchase command reports as bought.
					ProcessTestRunes(context, boxes, purchasedHeroId);
					AddTask(new DoAllPurchases.PurchaseRunes(context, boxes, purchasedHeroId
						, (short runesOwnerHeroId, byte purchasedRuneId) =>
						{
						}), j * mStartupData.TestOffset(BotStarter.DelayTest.UnlockRunes));
				}), mStartupData.TestOffset(BotStarter.DelayTest.UnlockHero));
		}

		void ProcessRewardsTest(BotClientContext context)
		{
			AddTask(new SaveBattleResult(context)
				, mStartupData.TestOffset(BotStarter.DelayTest.BattleResults));
		}

		void ProcessQuestsTest(BotClientContext context)
		{
			// Asked after the battle result is saved, which the quest counters follow.
			AddTask(new Quests.GetSlotsInfo(context)
				, mStartupData.TestOffset(BotStarter.DelayTest.BattleResults));
		}

		void ProcessJoinBattle(BotClientContext context)
		{
			AddTask(
				new JoinBattleBotCommand(context,
					(AcceptBattleResponse ja) =>
					{
						Log.i("+++Cool, JoinBattle proceeded, pid={2}, {0}, {1}",
							ja.battleHost,
							ja.battleNode, context.PlayerID);

						var bel = new BotBattleEventListener();
						var ling = new Shared.Battle.DummyLogicInfoVisualizer();
						// The listener doubles as the AI's provider, so the AI sees the units and
						// input handler the battle network reports to it.
						var gen = new BotAICommandGenerator(ja.battleId, bel);
						// battleHost is "host:port", the port serving both TCP and UDP.
						var address = ja.battleHost.Split(':');
						var port = System.Convert.ToUInt16(address[1]);
						var server = new ServerInfo { ServerHost = address[0], TcpPort = port, UdpPort = port, ServerName = ja.battleNode, ServerKey = ja.token };
						var config = GameConfig.GetInstance();
						var nest = Client.Battle.Untrusted.CreateSyncBattleNest(
							IDLong<IClient>.DeserializeFrom(
								context.PlayerID), server, bel, ling,
							DeltaTime.FromMiliseconds(config.predictionLimit.Data), config.predictionErrorLimit.Data,
							config.battleDisconnectTimeout.Data, config.socketConnectTimeout.Data);
						mBattleService.Add(nest);
						// ConnectBattle gets the callbacks that add this battle to mBattles when
						// it begins and drop both nest and battle when it ends.
						var con = new ConnectBattle(gen, context.PlayerID, nest, ja, OnBeginBattleCallback, OnEndBattleCallback);
					}), mStartupData.TestOffset(BotStarter.DelayTest.Battle));
		}

		void ProcessFriendsTest(BotClientContext context)
		{
			AddTask(new FriendListTest(context)
				, mStartupData.TestOffset(BotStarter.DelayTest.Friends));
		}

		void ProcessTestRunes(BotClientContext context, Product[] boxes, short heroId)
		{
			AddTask(new RunesTestClass(context, heroId
				, () =>
				{
					AddTask(new DoAllPurchases.PurchaseRuneSets(context, boxes, heroId
						, (short runeSetOwnerHeroId) => { })
						, mStartupData.TestOffset(BotStarter.DelayTest.Runeset));
				}), mStartupData.TestOffset(BotStarter.DelayTest.TestRunes));
		}

		void ProcessDisconnect(BotClientContext context)
		{
			AddTask(new DisconnectFromMeta(context, (clientContext) =>
			{
				if (MetaLoopRunning)
					ProcessLogin(context);
			})
				, mStartupData.TestOffset(BotStarter.DelayTest.MetaDisconnect));
		}

		#endregion // Utils

		/// <summary>
		/// Wraps a command with a countdown that Service advances by each frame's delta.
		/// </summary>
		class BaseBotMetaCommandTimered
		{
			DeltaTime mOffset;
			readonly BaseBotMetaCommand mCommand;

			public BaseBotMetaCommandTimered(BaseBotMetaCommand cmd, DeltaTime offset)
			{
				this.mCommand = cmd;
				this.mOffset = offset;
			}

			public bool CanProcess(DeltaTime dtm)
			{
				// An offset of exactly zero runs on the first check; otherwise 1 second with 0.4
				// second frames goes 0.6, 0.2, -0.2 and runs on the third call.
				if (mOffset == DeltaTime.Zero)
				{
					return true;
				}

				mOffset = mOffset - dtm;

				return mOffset <= DeltaTime.Zero;
			}

			public void Process()
			{
				// The command can still decline here, and Service removes the task either way, so
				// a declined command is dropped rather than retried.
				if (mCommand.CanProcess())
				{
					mCommand.ProcessCommand();
				}
			}
		}
	}
}
