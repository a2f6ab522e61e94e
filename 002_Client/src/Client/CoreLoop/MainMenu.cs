/*
 * The core loop's MainMenu state: shows the main-menu window (the frame of the main-menu screens,
 * GUIMainMenuScreenController) for as long as the game is in the main menu, with the home screen
 * (no other screen) open. Back from the home screen leaves the game (ApplicationQuit).
 */
using Client.UI;
using UISystem;

namespace Client.CoreLoop
{
	public class MainMenu : BaseState<CoreLoopStateMachine, CoreLoopState>
	{
		private GUIMainMenuScreenController mMainMenu;

		public MainMenu(CoreLoopStateMachine context) : base(context)
		{
		}

		public override void Enter()
		{
			base.Enter();
			mMainMenu = new GUIMainMenuScreenController(_context.PlayerData);
			mMainMenu.OnBackRequested += HandleBack;
			WindowsPool.Instance.ShowWindow(mMainMenu, Constants.WindowsLayer.Normal);
			Log.i("Main menu: {0}", _context.PlayerData.CommonData.Get().PlayerName);
		}

		public override void Exit()
		{
			if (WindowsPool.Instance != null)
				WindowsPool.Instance.HideWindow(mMainMenu);
			mMainMenu = null;
			base.Exit();
		}

		private void HandleBack()
		{
			_context.SwitchState(CoreLoopState.ApplicationQuit);
		}
	}
}
