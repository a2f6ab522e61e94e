/*
 * The core loop's MainMenu state: shows the main-menu window (the frame of the main-menu screens,
 * GUIMainMenuScreenController) for as long as the game is in the main menu, and holds its screens
 * (IScreenHolder): the window's state buttons ask it for their screens, its home button for the
 * home screen (no other screen open). The friends and hero roster screens are built as windows
 * shown over the main menu (one at a time; back closes it); asking for another is logged and the
 * home screen stays. While it shows, a friend's party invitation opens the invitation window. Its
 * play button goes to a battle against other players (SyncLobby), its PVE button to the PVE
 * missions (PVEMenuState). The sound plays the menu's banks. Back from the home screen leaves the
 * game (ApplicationQuit).
 */
using Client.Sound;
using Client.UI;
using Shared.Battle;
using UISystem;

namespace Client.CoreLoop
{
	public class MainMenu : BaseState<CoreLoopStateMachine, CoreLoopState>, IScreenHolder
	{
		private GUIMainMenuScreenController mMainMenu;
		private BaseWindowController mScreen;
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
			mMainMenu.OnBackRequested += HandleBack;
			mMainMenu.OnPlayRequested += HandlePlay;
			mMainMenu.OnPveRequested += HandlePve;
			SoundSystem.Instance.SwitchToUIBanksSet();
			WindowsPool.Instance.ShowWindow(mMainMenu, UISystem.Constants.WindowsLayer.Normal);
			mPartyInvitation = new GUIPartyMatchmakingInvitationScreenController(Client.Network.NetworkLayer.Instance.MetaNetwork);
			mPartyInvitation.Listen();
			Log.i("Main menu: {0}", _context.PlayerData.CommonData.Get().PlayerName);
		}

		public override void Exit()
		{
			mPartyInvitation.Stop();
			HideCurrentScreen();
			if (WindowsPool.Instance != null)
				WindowsPool.Instance.HideWindow(mMainMenu);
			mMainMenu = null;
			base.Exit();
		}

		private void HandleBack()
		{
			if (mScreen != null)
				HideAllScreen();
			else
				_context.SwitchState(CoreLoopState.ApplicationQuit);
		}

		/// <summary>
		/// The window of a screen, or null where this build has none.
		/// </summary>
		private BaseWindowController CreateScreen(ScreenType type, MainMenuScreenContext parameters)
		{
			switch (type)
			{
				case ScreenType.HeroRoster:
					return new GUIHeroRosterScreenController(_context.PlayerData.Heroes);
				case ScreenType.Friends:
					return new GUIFriendsScreenController(Client.Network.NetworkLayer.Instance.MetaNetwork);
			}
			return null;
		}

		private void HideCurrentScreen()
		{
			if (mScreen != null && WindowsPool.Instance != null)
				WindowsPool.Instance.HideWindow(mScreen);
			mScreen = null;
		}

		private void HandlePlay()
		{
			_context.SwitchState(CoreLoopState.SyncLobby, new SyncLobbyParameters { Location = BattleScriptType.R101 });
		}

		private void HandlePve()
		{
			_context.SwitchState(CoreLoopState.PVEMenuState);
		}

		#region IScreenHolder

		public void ShowScreen(ScreenType type)
		{
			ShowScreen(type, null);
		}

		public void ShowScreen(ScreenType type, MainMenuScreenContext parameters)
		{
			if (type == ScreenType.Home || type == ScreenType.None)
			{
				HideAllScreen();
				return;
			}
			var screen = CreateScreen(type, parameters);
			if (screen == null)
			{
				Log.w("Main menu: no screen {0} in this build", type);
				HideAllScreen();
				return;
			}
			HideCurrentScreen();
			mScreen = screen;
			WindowsPool.Instance.ShowWindow(mScreen, UISystem.Constants.WindowsLayer.Normal);
			mMainMenu.SwitchToScreen(type);
		}

		public void HideScreen(ScreenType type)
		{
			HideAllScreen();
		}

		public void HideAllScreen()
		{
			HideCurrentScreen();
			if (mMainMenu != null)
				mMainMenu.SwitchToScreen(ScreenType.Home);
		}

		public void Reload(ScreenType type)
		{
			ShowScreen(type, null);
		}

		public void Reload(ScreenType type, MainMenuScreenContext parameters)
		{
			ShowScreen(type, parameters);
		}

		#endregion
	}
}
