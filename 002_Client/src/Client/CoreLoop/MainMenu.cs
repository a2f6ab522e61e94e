/*
 * The core loop's MainMenu state: shows the main-menu window (the frame of the main-menu screens,
 * GUIMainMenuScreenController) for as long as the game is in the main menu, and holds its screens
 * (IScreenHolder): the window's state buttons ask it for their screens, its home button for the
 * home screen (no other screen open); the screens (MainMenu.Screens.cs: MainMenuBaseScreen ones,
 * and the chat, friends and hero roster windows) reach the game through it as their
 * IContextHolder (MainMenu.Context.cs). While the menu shows, a friend's party invitation opens
 * the invitation window. Its play button goes to a battle against other players (SyncLobby), its
 * PVE button to the PVE missions (PVEMenuState). The sound plays the menu's banks. Back closes the
 * top screen, and from the home screen leaves the game (ApplicationQuit). Its player-info button
 * opens the player's own profile.
 * The window's special-offer widget shows the first special offer the player has while there is
 * one; the offers' in-app products are made known to the store, which sells them. The daily event
 * (GameConfig.DailyEventUrl) shows once a day, not on the game's first launch.
 */
using System.Linq;
using Client.Network;
using Client.Sound;
using Client.UI;
using Shared.Battle;
using Shared.CommonData;
using UISystem;

namespace Client.CoreLoop
{
	public partial class MainMenu : BaseState<CoreLoopStateMachine, CoreLoopState>, IScreenHolder
	{
		private GUIMainMenuScreenController mMainMenu;
		private GUIMenuHomeSpecialOfferController mOfferWidget;
		private DailyEventController mDailyEvent;
		private GUIPartyMatchmakingInvitationScreenController mPartyInvitation;

		public MainMenu(CoreLoopStateMachine context) : base(context)
		{
		}

		public override void Enter()
		{
			base.Enter();
			mMainMenu = new GUIMainMenuScreenController(_context.PlayerData);
			mMainMenu.OnScreenRequested += ShowScreen;
			mMainMenu.OnHomeRequested += HideAllScreen;
			mMainMenu.OnPlayerInfoRequested += () => ShowScreen(ScreenType.PlayerProfile, new PlayerProfileContext { playerId = _context.PlayerData.PlayerID });
			mMainMenu.OnBackRequested += HandleBack;
			mMainMenu.OnPlayRequested += HandlePlay;
			mMainMenu.OnPveRequested += HandlePve;
			SoundSystem.Instance.SwitchToUIBanksSet();
			WindowsPool.Instance.ShowWindow(mMainMenu, UISystem.Constants.WindowsLayer.Normal);
			var offerView = ((GUIMainMenuScreenView)mMainMenu.View).SpecialOffer;
			offerView.Hide();
			mOfferWidget = new GUIMenuHomeSpecialOfferController(_context.PlayerData, _context.BillingManager, _context.StatisticProv, offerView);
			_context.PlayerData.Offers.Bind(OnOffersChanged, true);
			NetworkLayer.Instance.InitDailyEvent(GameConfig.GetInstance().DailyEventUrl.Get());
			NetworkLayer.Instance.CheckDailyEvent(_context.IsFirstLaunch, false, ShowDailyEvent);
			mPartyInvitation = new GUIPartyMatchmakingInvitationScreenController(NetworkLayer.Instance.MetaNetwork);
			mPartyInvitation.Listen();
			EnterContext();
			Log.i("Main menu: {0}", _context.PlayerData.CommonData.Get().PlayerName);
		}

		public override void Exit()
		{
			ExitContext();
			mPartyInvitation.Stop();
			HideAllScreen();
			_context.PlayerData.Offers.Detach(OnOffersChanged);
			NetworkLayer.Instance.StopCheckingDailyEvent();
			if (WindowsPool.Instance != null)
			{
				if (mDailyEvent != null)
					WindowsPool.Instance.HideWindow(mDailyEvent);
				WindowsPool.Instance.HideWindow(mOfferWidget);
				WindowsPool.Instance.HideWindow(mMainMenu);
			}
			mOfferWidget = null;
			mDailyEvent = null;
			mMainMenu = null;
			base.Exit();
		}

		/// <summary>
		/// The widget shows again for the first offer of the new list, or hides when none is left.
		/// </summary>
		private void OnOffersChanged(ISpecialOffersData offers)
		{
			var products = offers.Offers.Where(o => !string.IsNullOrEmpty(o.InAppProductId))
				.Select(o => (IPurchaseProductData)new OfferProduct(o.InAppProductId)).ToList();
			if (products.Count > 0)
				_context.BillingManager.TryGetProductsInfo(products);
			WindowsPool.Instance.HideWindow(mOfferWidget);
			if (offers.Offers.Any())
				WindowsPool.Instance.ShowWindow(mOfferWidget, UISystem.Constants.WindowsLayer.Normal);
		}

		private void ShowDailyEvent(DailyEvent.DailyEventData data, UnityEngine.Texture image)
		{
			Log.i("Main menu: daily event {0}", data.Id);
			mDailyEvent = new DailyEventController(data, image);
			WindowsPool.Instance.ShowWindow(mDailyEvent, UISystem.Constants.WindowsLayer.High);
		}

		/// <summary>
		/// An offer's in-app product: bought once.
		/// </summary>
		private class OfferProduct : IPurchaseProductData
		{
			public OfferProduct(string productId)
			{
				ProductId = productId;
			}

			public string ProductId { get; private set; }

			public PurchaseProductTypes Type
			{
				get { return PurchaseProductTypes.Consumable; }
			}

			public PurchaseProductGroup Group
			{
				get { return PurchaseProductGroup.Default; }
			}
		}

		private void HandleBack()
		{
			if (mScreens.Count > 0)
				HideScreen(mScreens[mScreens.Count - 1].Type);
			else
				_context.SwitchState(CoreLoopState.ApplicationQuit);
		}

		/// <summary>
		/// The window of a screen built as a window only (no MainMenuBaseScreen of its own), or null.
		/// </summary>
		private BaseWindowController CreateWindowScreen(ScreenType type)
		{
			switch (type)
			{
				case ScreenType.Chat:
					return new GUIChatScreenController(_context.ChatStorage, _context.PlayerData.PlayerID);
				case ScreenType.HeroRoster:
					return new GUIHeroRosterScreenController(_context.PlayerData.Heroes);
				case ScreenType.Friends:
					return new GUIFriendsScreenController(NetworkLayer.Instance.MetaNetwork, this);
			}
			return null;
		}

		private void HandlePlay()
		{
			_context.SwitchState(CoreLoopState.SyncLobby, new SyncLobbyParameters { Location = BattleScriptType.R101 });
		}

		private void HandlePve()
		{
			_context.SwitchState(CoreLoopState.PVEMenuState);
		}
	}
}
