/*
 * The main menu's screens (IScreenHolder): the screens open, from the bottom to the top one (the
 * active one). A screen asked for is made (its type's MainMenuBaseScreen), Init, shown, handed its
 * context and activated; a modal one opens over the screens open (the top one is deactivated), any
 * other replaces them all. Hiding the top screen activates the one under it, or the home screen
 * (the window's own, no screen open). Asking for the screen on top again reloads it with the new
 * context. A screen built as a window only (chat, friends, hero roster: CreateWindowScreen) is held
 * as a non-modal screen over its window (WindowScreen). A type no screen stands for is logged and
 * opens nothing: the window's tabs go back to the screen shown (a tab tapped marks itself chosen).
 */
using System.Collections.Generic;
using Client.UI;
using UISystem;

namespace Client.CoreLoop
{
	public partial class MainMenu
	{
		private readonly List<MainMenuBaseScreen> mScreens = new List<MainMenuBaseScreen>();

		/// <summary>
		/// The screen on top (the active one), or null on the home screen.
		/// </summary>
		public MainMenuBaseScreen TopScreen
		{
			get { return mScreens.Count > 0 ? mScreens[mScreens.Count - 1] : null; }
		}

		private MainMenuBaseScreen CreateScreen(ScreenType type)
		{
			switch (type)
			{
				case ScreenType.Artefacts:
					return new MainMenuArtefactsScreen(this, this);
				case ScreenType.ArtefactsCollection:
					return new MainMenuArtefactsCollectionScreen(this, this);
				case ScreenType.ArtefactsBlackMarket:
					return new MainMenuBlackMarketScreen(this, this);
				case ScreenType.SummonerPowers:
					return new MainMenuSummonerPowerScreen(this, this, this);
				case ScreenType.Missions:
					return new MainMenuMissionsScreen(this, this);
				case ScreenType.MissionInfo:
					return new MainMenuMissionInfoScreen(this, this);
				case ScreenType.News:
					return new MainMenuNewsScreen(this, this);
				case ScreenType.ItemMall:
					return new MainMenuItemMallScreen(this, this);
				case ScreenType.PlayerProfile:
					return new MainMenuPlayerProfileScreen(this, this);
				default:
					BaseWindowController window = CreateWindowScreen(type);
					return window != null ? new WindowScreen(this, this, type, window) : null;
			}
		}

		/// <summary>
		/// A screen that is its window (made beforehand), shown on the normal layer; not modal.
		/// </summary>
		private sealed class WindowScreen : MainMenuBaseScreen
		{
			private BaseWindowController mWindow;

			public WindowScreen(IScreenHolder screenHolder, IContextHolder contextHolder, ScreenType type, BaseWindowController window)
				: base(screenHolder, contextHolder)
			{
				_type = type;
				_isModal = false;
				mWindow = window;
			}

			protected override BaseWindowController screenController
			{
				get { return mWindow; }
			}

			public override void Hide()
			{
				base.Hide();
				mWindow = null;
			}
		}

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
			MainMenuBaseScreen top = TopScreen;
			if (top != null && top.Type == type)
			{
				Reload(type, parameters);
				return;
			}
			MainMenuBaseScreen screen = CreateScreen(type);
			if (screen == null)
			{
				Log.w("Main menu: no screen {0} in this build", type);
				if (mMainMenu != null)
					mMainMenu.SwitchToScreen(top != null ? top.Type : ScreenType.Home);
				return;
			}
			if (!screen.IsModal)
				HideAllScreen();
			else if (top != null)
				top.Deactivate();
			mScreens.Add(screen);
			screen.Init();
			screen.Show();
			screen.SetupParameters(parameters);
			screen.Activate();
			Log.i("Main menu: screen {0}", type);
		}

		public void HideScreen(ScreenType type)
		{
			int index = mScreens.FindLastIndex(s => s.Type == type);
			if (index < 0)
				return;
			MainMenuBaseScreen screen = mScreens[index];
			mScreens.RemoveAt(index);
			if (screen.IsActive)
				screen.Deactivate();
			screen.Hide();
			MainMenuBaseScreen top = TopScreen;
			if (top == null)
			{
				if (mMainMenu != null)
					mMainMenu.SwitchToScreen(ScreenType.Home);
			}
			else if (!top.IsActive)
			{
				top.Activate();
			}
		}

		public void HideAllScreen()
		{
			while (mScreens.Count > 0)
			{
				MainMenuBaseScreen screen = mScreens[mScreens.Count - 1];
				mScreens.RemoveAt(mScreens.Count - 1);
				if (screen.IsActive)
					screen.Deactivate();
				screen.Hide();
			}
			if (mMainMenu != null)
				mMainMenu.SwitchToScreen(ScreenType.Home);
		}

		public void Reload(ScreenType type)
		{
			Reload(type, null);
		}

		public void Reload(ScreenType type, MainMenuScreenContext parameters)
		{
			MainMenuBaseScreen top = TopScreen;
			if (top == null || top.Type != type)
			{
				ShowScreen(type, parameters);
				return;
			}
			top.Deactivate();
			top.SetupParameters(parameters);
			top.Activate();
		}
	}
}
