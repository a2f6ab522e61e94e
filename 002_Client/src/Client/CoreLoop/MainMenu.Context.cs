/*
 * The main menu as its screens' context holder (IContextHolder): the player's data (the core
 * loop's), the meta connection, the main-menu window as the control frame, the badges of the
 * features (FeatureAvailabilityNotifier over the player's data), the core loop's services (the
 * store, the social networks, the statistics, the tutorial, the support chat), the news (from
 * GameConfig.NewsUrl, else the auth server's: checked on entering, the News tab's badge shown while
 * an item is unread) and the descriptions the resource system holds (the summoner's powers', the
 * missions'). On entering, the shop's products are asked for (UpdateProducts). A PVE mission's
 * battle goes to matchmaking's lobby, other battles and the party lobby cannot be started from
 * here yet (logged).
 */
using System;
using Client.Core;
using Client.Social;
using Client.UI;
using FeaturesNotification;
using Meta.Client.Network;
using MetaGame;
using Services.Billing;
using Services.Statistic;
using Services.Support;
using Shared.CommonData;
using Shared.Protocol;
using Tutorial;
using UISystem;

namespace Client.CoreLoop
{
	public partial class MainMenu : IContextHolder, IInventoryDescriptionsProvider, ISparksDescriptionsProvider, ISummonerPowerDescriptionProvider, IMissionsDescriptionProvider, INetworkResponseListener
	{
		private FeatureAvailabilityNotifier mFeatureNotifier;
		private PlayerDataV2 mPlayerDataV2;
		private INewsManager mNews;
		private IInventoryDescriptions mInventoryDescriptions;
		private ISparksDescriptions mSparksDescriptions;
		private ISummonersPowerDescriptions mSummonersPowers;
		private IMissionsData mMissions;

		private void EnterContext()
		{
			if (mFeatureNotifier == null)
			{
				mFeatureNotifier = new FeatureAvailabilityNotifier(_context.PlayerData);
				mPlayerDataV2 = new PlayerDataV2(_context.PlayerData);
				string newsUrl = Director.Instance.GameConfig.NewsUrl.Get();
				if (string.IsNullOrEmpty(newsUrl))
					newsUrl = Director.Instance.GameConfig.AuthServerAddress.Get().TrimEnd('/') + "/news";
				mNews = new News(newsUrl);
				mNews.Init();
				mNews.LoadNewsData();
			}
			UpdateProducts();
			if (mNews != null)
			{
				// The News tab shows a badge while an item is unread.
				mNews.HasUnreadNews.TypedValueChanged += HandleUnreadNews;
				HandleUnreadNews(mNews.HasUnreadNews.Get());
				mNews.CheckNews();
			}
		}

		private void ExitContext()
		{
			if (mNews != null)
				mNews.HasUnreadNews.TypedValueChanged -= HandleUnreadNews;
		}

		private void HandleUnreadNews(bool hasUnread)
		{
			if (mMainMenu != null)
				mMainMenu.SwitchNotificationBadge(MainMenuButtonType.News, hasUnread);
		}

		public SocialNetworks SocialNetworks
		{
			get { return _context.SocialNetworks; }
		}

		public IInventoryDescriptionsProvider InventoryDescriptionsProvider
		{
			get { return this; }
		}

		public ISparksDescriptionsProvider SparksDescriptionsProvider
		{
			get { return this; }
		}

		public ISparksDescriptionsProvider Artefacts
		{
			get { return this; }
		}

		IInventoryDescriptions IInventoryDescriptionsProvider.InventoryDescriptions
		{
			get
			{
				if (mInventoryDescriptions == null)
					mInventoryDescriptions = ResourceSystem.Instance.LoadInventoryData();
				return mInventoryDescriptions;
			}
		}

		ISparksDescriptions ISparksDescriptionsProvider.SparksDescriptions
		{
			get
			{
				if (mSparksDescriptions == null)
					mSparksDescriptions = ResourceSystem.Instance.LoadSparksData();
				return mSparksDescriptions;
			}
		}

		public ISummonersPowerDescriptions SummonerPowerDescription
		{
			get
			{
				if (mSummonersPowers == null)
					mSummonersPowers = ResourceSystem.Instance.LoadSummonersPowersData();
				return mSummonersPowers;
			}
		}

		public IMissionsDescriptionProvider MissionsInfoProvider
		{
			get { return this; }
		}

		IMissionsData IMissionsDescriptionProvider.MissionsDescription
		{
			get
			{
				if (mMissions == null)
					mMissions = ResourceSystem.Instance.LoadMissionData();
				return mMissions;
			}
		}

		public IStatisticProvider Statistics
		{
			get { return _context.StatisticProv; }
		}

		public IMainMenuControlFrame ControlFrame
		{
			get { return mMainMenu; }
		}

		public IFeatureAvailabilityNotifier FeatureNotifier
		{
			get { return mFeatureNotifier; }
		}

		public IMetaNetwork Network
		{
			get { return Client.Network.NetworkLayer.Instance.MetaNetwork; }
		}

		public PlayerDataV2 PlayerDataV2
		{
			get { return mPlayerDataV2; }
		}

		public IPlayerData PlayerData
		{
			get { return _context.PlayerData; }
		}

		public ITutorialManager Tutorial
		{
			get { return _context.Tutorial; }
		}

		public ISupportService Support
		{
			get { return _context.Support; }
		}

		public IBillingManager Billing
		{
			get { return _context.BillingManager; }
		}

		public INewsManager News
		{
			get { return mNews; }
		}

		public DateTime ServerTime
		{
			get { return Shared.UnixTime.UnixTimeNowServer(_context.PlayerData.ServerTimeDelta.Get()); }
		}

		/// <summary>
		/// A PVE mission's battle goes through matchmaking's lobby to the battle server's PVE mission
		/// (as the PVE menu's do: a join request names no mission); other battle types are logged.
		/// </summary>
		public void SwitchToAsyncBattle(Shared.Meta.BattleType type, string missionID, AsyncBattleContextFlags flags = AsyncBattleContextFlags.Nothing)
		{
			if (type != Shared.Meta.BattleType.AsyncPVE)
			{
				Log.w("Main menu: no battle state to start the {0} battle of {1} in", type, missionID);
				return;
			}
			Log.i("Main menu: mission {0}", missionID);
			_context.SwitchState(CoreLoopState.SyncLobby, new SyncLobbyParameters { Location = Shared.Battle.BattleScriptType.Pve });
		}

		public void GoToPartyLobby(JoinBattleState battleState)
		{
			Log.w("Main menu: no party lobby for {0}", battleState);
		}

		/// <summary>
		/// The rewards as a message; callback runs when it is closed.
		/// </summary>
		public void ShowRewardWindow(Shared.Protocol.Rewards.RewardsResponse reward, Action callback = null, bool showPremiumSection = false, bool shoudPlayChestFx = false)
		{
			GUIMessageAlertController alert = GUIMessageAlertController.CreateAlert(I2.Loc.ScriptLocalization.Get("rewards/title"), InventoryHelper.GetRewardsText(reward), I2.Loc.ScriptLocalization.Get("common/ok"), callback);
			alert.SwitchToSuccessLayout();
			WindowsPool.Instance.ShowWindow(alert, UISystem.Constants.WindowsLayer.Blocker);
		}

		/// <summary>
		/// Asks the meta server for the shop's products; the player's data takes them from the
		/// answer (the products are asked for once, unless force).
		/// </summary>
		public void UpdateProducts(bool force = false)
		{
			if (!force && _context.PlayerData.ProductsData.Get() != null)
				return;
			IMetaNetwork network = Network;
			ClientMessage message = network != null ? network.SendQuery(MetaCommand.Purchases, (byte)PurchasesSubCommand.GetAllProducts, null, this) : null;
			if (message == null)
				return;
			message.ResponseHandler(response =>
			{
				var products = response.ResponseData as AllItemMallProductsResponse;
				if (response.IsOk && products != null)
					_context.PlayerData.SetProducts(products.StructuredProducts);
				else
					Log.e("Main menu: no products: {0}", response.ResponseState);
			});
		}

		public void ExecuteLinkOrURL(string url, FromPage fromPage, string fromKey)
		{
			UnityEngine.Application.OpenURL(url);
		}
	}
}
