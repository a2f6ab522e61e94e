/*
 * The game's core loop: a state machine over CoreLoopState whose states run the game from its
 * start to its end: LoadExtraData (LoadExternalConfig) → Init → Loading → Authorization →
 * MetaServerConnect → MainMenu; from the main menu into a battle, PVEMenuState (a PVE mission) or
 * straight to SyncLobby (matchmaking) → BattleLoading → Battle → BattleResults → MainMenu; and
 * ApplicationQuit. The Director makes it, starts it and runs its state every frame (and each
 * fixed step, the states that have a FixedUpdate: ICoreLoopState); what a state scheduled on the
 * Director's StateScheduler ends with the state.
 * A state that needs parameters gets them through SwitchState(state, parameters) and reads them
 * with GetParameters. It keeps what the states hand on to each other: the player's data, the meta
 * server's address and key from the authorization (it is the authorization's delegate), the
 * queue of windows waiting for a state to show in and that of tasks (IShowSpecialOfferTaskHandler: a
 * special offer the player has not seen may be shown), the social networks (it is their delegate: an
 * account bound or restored there becomes the player's account, logged in anew when it must
 * reload), the services that work over the meta connection (and the chat) and the store
 * (BillingManager).
 * It also holds the game's services for the whole run: the statistics (started at once; the
 * account's registration and login go to them), the tutorial's progress (from the tutorial
 * missions the meta server sends), the push notifications, the local pushes, scheduled each
 * time the meta server sends the startup data, and the support chat (Zendesk, started in Init).
 */
using System.Linq;
using Client.Auth;
using Client.Core;
using Client.Social;
using Meta.Offers;
using Reports;
using Services.Billing;
using Services.PushNotifications;
using Services.PushNotifications.Local;
using Services.Statistic;
using Services.Support;
using Tutorial;
using UISystem;
using UnityEngine;

namespace Client.CoreLoop
{
	public class CoreLoopStateMachine : FiniteStateMachine<CoreLoopState>, IAuthorizationStateDelegate, ISocialNetworksDelegate, IShowSpecialOfferTaskHandler
	{
		private const string ACCOUNT_KEY = "AccountKey";

		private object mParameters;

		public CoreLoopStateMachine()
		{
			PlayerData = new PlayerDataLegacy();
			DelayedWindowQueue = new DelayedWindowQueueController();
			SheduledTasks = new SheduledTaskQueue();
			StatisticProv = new StatisticProvider(PlayerData, () => SocialNetworks.GetFacebookEventsProvider());
			SocialNetworks = new SocialNetworks(this, StatisticProv, new PlayerDataV2(PlayerData), DelayedWindowQueue);
			StatisticProv.Start();
			Tutorial = new TutorialManager();
			PlayerData.TutorialMissions.TypedValueChanged += missions => Tutorial.Activate(missions.Items, null);
			PushNotifications = new PushNotificationManager(new OneSignalWrapper(), GameConfig.GetInstance(), PlayerData, PlayerData);
			LocalPushes = new LocalPushNotificationScheduler(new Services.PushNotifications.Local.MrgsImpl.LocalPushService(null), Tutorial, PlayerData);
			BillingManager = new BillingManager();
			Support = new Zendesk();
			Offers = new OffersManager();
			ReportManager = new ReportManager();
			BattleResultsStorage = new BattleResultsStorage(PlayerData);
			DeviceInfoSender = new Services.DeviceInfoSender.DeviceInfoSender(new OneSignalWrapper());
			ChatStorage = new Core.ChatStorage.ChatStorage(PlayerData);
			IsFirstLaunch = !PlayerPrefs.HasKey(ACCOUNT_KEY);
			AddState(CoreLoopState.LoadExtraData, new LoadExternalConfig(this));
			AddState(CoreLoopState.Init, new Init(this));
			AddState(CoreLoopState.Loading, new Loading(this));
			AddState(CoreLoopState.Authorization, new Authorization(this));
			AddState(CoreLoopState.MetaServerConnect, new MetaServerConnect(this));
			AddState(CoreLoopState.MainMenu, new MainMenu(this));
			AddState(CoreLoopState.PVEMenuState, new PVEMenuState(this));
			AddState(CoreLoopState.SyncLobby, new SyncLobby(this));
			AddState(CoreLoopState.BattleLoading, new BattleLoading(this));
			AddState(CoreLoopState.Battle, new BattleState(this));
			AddState(CoreLoopState.BattleResults, new BattleResults(this));
			AddState(CoreLoopState.ApplicationQuit, new ApplicationQuit(this));
		}

		public PlayerDataLegacy PlayerData { get; private set; }

		public IStatisticProvider StatisticProv { get; private set; }

		public SocialNetworks SocialNetworks { get; private set; }

		public ITutorialManager Tutorial { get; private set; }

		internal IPushNotificationManager PushNotifications { get; private set; }

		internal LocalPushNotificationScheduler LocalPushes { get; private set; }

		/// <summary>
		/// Windows waiting for a state (and a condition) to be shown in; Init starts it once the
		/// window pool is there.
		/// </summary>
		public DelayedWindowQueueController DelayedWindowQueue { get; private set; }

		/// <summary>
		/// Tasks run one after another, a step each frame, whatever the state (the special offer
		/// shown after a battle).
		/// </summary>
		public SheduledTaskQueue SheduledTasks { get; private set; }

		/// <summary>
		/// The store the game's purchases for real money go through.
		/// </summary>
		public IBillingManager BillingManager { get; internal set; }

		/// <summary>
		/// The support chat with the game's agents.
		/// </summary>
		public ISupportService Support { get; private set; }

		/// <summary>
		/// The services over the meta connection: MetaServerConnect starts them when the server
		/// has acknowledged the session.
		/// </summary>
		public OffersManager Offers { get; private set; }

		public ReportManager ReportManager { get; private set; }

		public BattleResultsStorage BattleResultsStorage { get; private set; }

		public Services.DeviceInfoSender.DeviceInfoSender DeviceInfoSender { get; private set; }

		/// <summary>
		/// The chat (the player's language room), joined to each meta session by MetaServerConnect.
		/// </summary>
		public Core.ChatStorage.ChatStorage ChatStorage { get; private set; }

		/// <summary>
		/// The game's first launch on this device: it kept no account from an earlier run.
		/// </summary>
		public bool IsFirstLaunch { get; private set; }

		/// <summary>
		/// The account key the game logs in with, kept between runs; empty before the first account.
		/// </summary>
		public string AccountKey
		{
			get { return PlayerPrefs.GetString(ACCOUNT_KEY, string.Empty); }
		}

		/// <summary>
		/// The meta server's address ("photon|host:port|name|tcp") and the session key of the last login.
		/// </summary>
		public string MetaServerAddress { get; private set; }

		public string MetaServerKey { get; private set; }

		/// <summary>
		/// One frame: the state, the scheduled tasks, then the windows waiting for it.
		/// </summary>
		public void Update(float deltaTime)
		{
			Execute(deltaTime);
			SheduledTasks.Process(this);
			DelayedWindowQueue.Update(CurrentStateType);
		}

		/// <summary>
		/// One fixed step, for a state that has a FixedUpdate (the battle's).
		/// </summary>
		public void FixedUpdate(float fixedDeltaTime)
		{
			var state = _currentState as ICoreLoopState;
			if (state != null)
				state.FixedUpdate(fixedDeltaTime);
		}

		public override void SwitchState(CoreLoopState nextStateType, bool force = false)
		{
			if (_currentState == null)
				Log.i("CoreLoop: start in {0}", nextStateType);
			else
				Log.i("CoreLoop: {0} -> {1}", CurrentStateType, nextStateType);
			// What was scheduled for the state ends with it.
			if (Director.Exists)
				Director.Instance.StateScheduler.UnscheduleAll();
			base.SwitchState(nextStateType, force);
		}

		public void SwitchState<T>(CoreLoopState nextStateType, T parameters) where T : struct
		{
			mParameters = parameters;
			// Through the base type: here the bool would bind to this generic overload.
			((FiniteStateMachine<CoreLoopState>)this).SwitchState(nextStateType, true);
		}

		/// <summary>
		/// The parameters the state was switched to with; their defaults when it got none.
		/// </summary>
		public T GetParameters<T>() where T : struct
		{
			return mParameters is T ? (T)mParameters : default(T);
		}

		void IAuthorizationStateDelegate.LoginComplete(string address, string key, PlayerInfo playerInfo)
		{
			MetaServerAddress = address;
			MetaServerKey = key;
			PlayerData.SetPlayerInfo(playerInfo);
			StatisticProv.CommonStatistic.LoginAccountCompleted(playerInfo.PlayerId);
			Log.i("Logged in: {0}, meta server {1}", playerInfo, address);
		}

		void IAuthorizationStateDelegate.RegisterAccountComplete(PlayerInfo playerInfo)
		{
			PlayerPrefs.SetString(ACCOUNT_KEY, playerInfo.AccountKey);
			PlayerPrefs.Save();
			PlayerData.SetPlayerInfo(playerInfo);
			StatisticProv.CommonStatistic.RegisterAccountCompleted(playerInfo.PlayerId);
			Log.i("Account made: {0}", playerInfo);
		}

		void IAuthorizationStateDelegate.RegisterAccountFailed()
		{
			StatisticProv.CommonStatistic.RegisterAccountFailed();
			Log.e("No account could be made");
		}

		void IAuthorizationStateDelegate.Logout()
		{
			PlayerPrefs.DeleteKey(ACCOUNT_KEY);
			PlayerPrefs.Save();
			MetaServerAddress = null;
			MetaServerKey = null;
			PlayerData.SetPlayerInfo(new PlayerInfo());
			Log.i("Logged out");
		}

		void ISocialNetworksDelegate.OnPlayerInfoChanged(PlayerInfo playerInfo, bool isNeededToReload)
		{
			bool otherAccount = playerInfo.AccountKey != AccountKey;
			PlayerPrefs.SetString(ACCOUNT_KEY, playerInfo.AccountKey);
			PlayerPrefs.Save();
			PlayerData.SetPlayerInfo(playerInfo);
			Log.i("Social networks: the account is {0}", playerInfo);
			if (otherAccount)
				StatisticProv.CommonStatistic.RestartForNewAccount();
			if (isNeededToReload || otherAccount)
				SwitchState(CoreLoopState.Authorization, new AuthorizationParameters { NextState = CoreLoopState.MetaServerConnect, BlockUI = true });
		}

		/// <summary>
		/// A special offer may be shown when the player holds one not shown yet.
		/// </summary>
		public bool CanShowSpecialOffer()
		{
			return PlayerData.Offers.Get().Offers.Any(offer => offer.IsNew);
		}

		void ISocialNetworksDelegate.OnBindFailed()
		{
			Log.w("Social networks: bind failed");
		}

		void ISocialNetworksDelegate.OnRestoreFailed(RestoreFailureReason reason)
		{
			Log.w("Social networks: restore failed, {0}", reason);
		}
	}
}
