/*
 * The core loop's MainMenu state: shows the main-menu window (the frame of the main-menu screens,
 * GUIMainMenuScreenController) for as long as the game is in the main menu, and holds its screens
 * (IScreenHolder): the window's state buttons ask it for their screens, its home button for the
 * home screen (no other screen open); the screens (MainMenu.Screens.cs) reach the game through it
 * as their IContextHolder (MainMenu.Context.cs). Its play button goes to a battle against other
 * players (SyncLobby), its PVE button to the PVE missions (PVEMenuState). The sound plays the menu's
 * banks. Back closes the top screen; from the home screen it leaves the game (ApplicationQuit).
 */
using Client.Sound;
using Client.UI;
using Shared.Battle;
using UISystem;

namespace Client.CoreLoop
{
	public partial class MainMenu : BaseState<CoreLoopStateMachine, CoreLoopState>, IScreenHolder
	{
		private GUIMainMenuScreenController mMainMenu;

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
			EnterContext();
			Log.i("Main menu: {0}", _context.PlayerData.CommonData.Get().PlayerName);
		}

		public override void Exit()
		{
			ExitContext();
			HideAllScreen();
			if (WindowsPool.Instance != null)
				WindowsPool.Instance.HideWindow(mMainMenu);
			mMainMenu = null;
			base.Exit();
		}

		private void HandleBack()
		{
			if (mScreens.Count > 0)
				HideScreen(mScreens[mScreens.Count - 1].Type);
			else
				_context.SwitchState(CoreLoopState.ApplicationQuit);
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
