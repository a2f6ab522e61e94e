/*
 * The main-menu window: the frame around the main-menu screens (IMainMenuControlFrame), shown for
 * as long as the main menu is. Its view shows the player's name, level and balances as the meta
 * server pushes them. A tap on a state button of the tab panel asks for that button's screen
 * (OnScreenRequested), the chat button for the chat's, the home and return buttons for the home
 * screen (OnHomeRequested), the player-info button for the player's own profile
 * (OnPlayerInfoRequested), the play and PVE buttons for a battle (OnPlayRequested,
 * OnPveRequested). The back
 * button, and the device's back key, go to the screen that listens to BackButtonHandler, else to
 * the owner (OnBackRequested: close the top screen, or leave the game from the home screen).
 */
using System;
using System.Collections.Generic;
using UISystem;

namespace Client.UI
{
    public class GUIMainMenuScreenController : BaseWindowController, IMainMenuControlFrame, IBackActionHandler, ITabViewDelegate
    {
        private static readonly Dictionary<MainMenuButtonType, ScreenType> ButtonScreens = new Dictionary<MainMenuButtonType, ScreenType>
        {
            { MainMenuButtonType.Heroes, ScreenType.HeroRoster },
            { MainMenuButtonType.Powers, ScreenType.SummonerPowers },
            { MainMenuButtonType.Quests, ScreenType.Quests },
            { MainMenuButtonType.Friends, ScreenType.Friends },
            { MainMenuButtonType.InviteFBFriends, ScreenType.InviteFBFriends },
            { MainMenuButtonType.ItemMall, ScreenType.ItemMall },
            { MainMenuButtonType.Inventory, ScreenType.Inventory },
            { MainMenuButtonType.RewardsQueue, ScreenType.RewardsQueue },
            { MainMenuButtonType.News, ScreenType.News },
            { MainMenuButtonType.Achievements, ScreenType.Achievements },
            { MainMenuButtonType.Artefacts, ScreenType.Artefacts },
            { MainMenuButtonType.Missions, ScreenType.Missions },
        };

        private readonly IPlayerData _playerData;

        public event Action BackButtonHandler;
        public event Action<ScreenType> OnScreenRequested = type => { };
        public event Action OnHomeRequested = () => { };
        public event Action OnPlayerInfoRequested = () => { };
        public event Action OnBackRequested = () => { };
        public event Action OnPlayRequested = () => { };
        public event Action OnPveRequested = () => { };

        public GUIMainMenuScreenController(IPlayerData playerData)
            : base(null, UISystem.Constants.WindowType.GUI_2_0_mainmenu_screen)
        {
            _playerData = playerData;
            IsFullScreen = true;
        }

        private GUIMainMenuScreenView LocalView
        {
            get { return View as GUIMainMenuScreenView; }
        }

        public override void OnWindowWillShow()
        {
            base.OnWindowWillShow();
            LocalView.BtnBack.Command.Clicked += HandleBackClick;
            LocalView.BtnHome.Command.Clicked += HandleHomeClick;
            LocalView.BtnReturn.Command.Clicked += HandleHomeClick;
            LocalView.BtnPlayerInfo.Command.Clicked += HandlePlayerInfoClick;
            LocalView.BtnPlay.Command.Clicked += HandlePlayClick;
            LocalView.BtnPve.Command.Clicked += HandlePveClick;
            LocalView.BtnChat.Command.Clicked += HandleChatClick;
            LocalView.TabPanel.Init(this);
            _playerData.CommonData.TypedValueChanged += LocalView.SetPlayerInfo;
            LocalView.SetPlayerInfo(_playerData.CommonData.Get());
        }

        /// <summary>
        /// The home screen once the view is active: a tab button takes its chosen or unchosen look
        /// only while active.
        /// </summary>
        public override void OnWindowDidShow()
        {
            base.OnWindowDidShow();
            SwitchToScreen(ScreenType.Home);
        }

        public override void OnWindowWillHide()
        {
            _playerData.CommonData.TypedValueChanged -= LocalView.SetPlayerInfo;
            LocalView.BtnBack.Command.Clicked -= HandleBackClick;
            LocalView.BtnHome.Command.Clicked -= HandleHomeClick;
            LocalView.BtnReturn.Command.Clicked -= HandleHomeClick;
            LocalView.BtnPlayerInfo.Command.Clicked -= HandlePlayerInfoClick;
            LocalView.BtnPlay.Command.Clicked -= HandlePlayClick;
            LocalView.BtnPve.Command.Clicked -= HandlePveClick;
            LocalView.BtnChat.Command.Clicked -= HandleChatClick;
            base.OnWindowWillHide();
        }

        private void HandleBackClick(View sender)
        {
            ((IBackActionHandler)this).HandleBackAction();
        }

        private void HandleHomeClick(View sender)
        {
            OnHomeRequested();
        }

        private void HandlePlayerInfoClick(View sender)
        {
            OnPlayerInfoRequested();
        }

        private void HandlePlayClick(View sender)
        {
            OnPlayRequested();
        }

        private void HandlePveClick(View sender)
        {
            OnPveRequested();
        }

        private void HandleChatClick(View sender)
        {
            OnScreenRequested(ScreenType.Chat);
        }

        bool IBackActionHandler.HandleBackAction()
        {
            if (BackButtonHandler != null)
                BackButtonHandler();
            else
                OnBackRequested();
            return true;
        }

        void ITabViewDelegate.OnContentChanged(int tabNumber)
        {
            var button = LocalView.TabPanel.TabButtons[tabNumber] as GUIMainMenuStateButtonView;
            ScreenType screen;
            if (button != null && ButtonScreens.TryGetValue(button.Type, out screen))
                OnScreenRequested(screen);
            else
                Log.w("Main menu: no screen for the tab {0}", button != null ? button.Type.ToString() : tabNumber.ToString());
        }

        #region IMainMenuControlFrame

        /// <summary>
        /// The tab of the screen shows chosen, the others not; the home screen has none chosen.
        /// </summary>
        public void SwitchToScreen(ScreenType screen)
        {
            foreach (UIButtonView tab in LocalView.TabPanel.TabButtons)
            {
                var button = tab as GUIMainMenuStateButtonView;
                ScreenType tabScreen;
                bool chosen = button != null && ButtonScreens.TryGetValue(button.Type, out tabScreen) && tabScreen == screen;
                tab.Enable = !chosen;
                tab.State = chosen ? ButtonState.Selected : ButtonState.Unselected;
            }
            SwitchLeftPanel(screen == ScreenType.Home);
            SwitchBottomPanel(true);
            SwitchPlayerInfoButton(screen == ScreenType.Home);
            SwitchReturnButton(screen != ScreenType.Home);
            if (screen == ScreenType.Home)
            {
                SetTitle(string.Empty);
                SwitchToHomeButton();
            }
        }

        public void SetTitle(string title)
        {
            LocalView.LblTitle.text = title;
        }

        public void SwitchToBackButton()
        {
            LocalView.BtnBack.gameObject.SetActive(true);
            LocalView.BtnHome.gameObject.SetActive(false);
        }

        public void SwitchToHomeButton()
        {
            LocalView.BtnBack.gameObject.SetActive(false);
            LocalView.BtnHome.gameObject.SetActive(true);
        }

        public void SwitchPlayerInfoButton(bool isVisible)
        {
            LocalView.BtnPlayerInfo.gameObject.SetActive(isVisible);
        }

        public void SwitchReturnButton(bool isVisible)
        {
            LocalView.BtnReturn.gameObject.SetActive(isVisible);
        }

        public void SwitchBackground(bool isVisible)
        {
            LocalView.Background.SetActive(isVisible);
        }

        public void SwitchLeftPanel(bool isVisible)
        {
            LocalView.LeftPanel.SetActive(isVisible);
        }

        /// <summary>
        /// The bottom panel is the tab panel of the state buttons.
        /// </summary>
        public void SwitchBottomPanel(bool isVisible)
        {
            LocalView.TabPanel.gameObject.SetActive(isVisible);
        }

        public void SwitchPromo(bool isVisible)
        {
            LocalView.Promo.SetActive(isVisible);
        }

        public void SwitchTextSlot(bool isVisible)
        {
            LocalView.TextSlot.SetActive(isVisible);
        }

        public void SwitchPlanetonBuff(bool isAvailable)
        {
            LocalView.ImgPlanetonBuff.enabled = isAvailable;
        }

        public void SwitchEnergonBuff(bool isAvailable)
        {
            LocalView.ImgEnergonBuff.enabled = isAvailable;
        }

        public void SwitchXPBuff(bool isAvailable)
        {
            LocalView.ImgXPBuff.enabled = isAvailable;
        }

        /// <summary>
        /// The badge of the state buttons of the type (the News tab's while news is unread).
        /// </summary>
        public void SwitchNotificationBadge(MainMenuButtonType type, bool shouldShow)
        {
            foreach (UIButtonView tab in LocalView.TabPanel.TabButtons)
            {
                var button = tab as GUIMainMenuStateButtonView;
                if (button != null && button.Type == type)
                    button.SwitchNotificationBadge(shouldShow);
            }
        }

        /// <summary>
        /// The left panel (the buffs) belongs to the home screen.
        /// </summary>
        public void UpdateLeftPanelForScreen(ScreenType type)
        {
            SwitchLeftPanel(type == ScreenType.Home);
        }

        #endregion
    }
}
