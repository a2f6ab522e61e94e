/*
 * Drives the in-battle settings window. ShowWindow wires the view's tabs, toggles and buttons,
 * loads each toggle from the game config, and writes every change straight back through the config
 * setters; HideWindow removes those handlers again. SetupBottomPanel chooses the exit area from a
 * base rule (the battle is not synced, or this is a developers build), narrowed by an optional
 * override set through IVisibilityElement. Cheat controls appear only in developers builds and
 * send their input out through the public delegates. The social sections show connect or
 * disconnect buttons according to the player info bound while the window is open.
 */
using System;
using Client;
using Client.Core;
using Client.Visual.Controllers;
using Shared.Battle;
using static Shared.Battle.Blueprints.CheatResponce;
using UnityEngine;
using UISystem;
using Shared.Battle.Blueprints;
using Client.ReplayKit4U;
using Client.Social;
using Client.Auth;

public class GUIIngameSettingsScreenController : BaseWindowController, ITabViewDelegate, IBackActionHandler, IVisibilityElement
{
    private readonly bool _developersBuild;
    private readonly SocialNetworks _socialNetworks;
    private readonly IPlayerData _playerData;

    /// <summary>
    /// Override from scenario actions: null means none, while true or false is combined with the
    /// base exit-button rule in ShouldShowExitButton.
    /// </summary>
    private bool? _isForcedShowFromScenarioAction = null;
    
    public GUIIngameSettingsScreenController(bool isSync, Client.Visual.GameContext gameContext)
        : base(null, UISystem.Constants.WindowType.GUI_4_2_ingamesettings_screen)
    {
        _isSync = isSync;
        _playerData = gameContext.PlayerData;
        _socialNetworks = gameContext.SocialNetworks;
    }

    /// <summary>
    /// These delegates start as no-op lambdas so they can be called without null checks; owners
    /// replace them to receive cheat text, the debug-UI flag and surrender clicks.
    /// </summary>
    public ValueChangedDelegate<string> CheatEnterDelegate = v => { };
    public ValueChangedDelegate<bool> DisableDebugUIDelegate = v => { };
    public ValueChangedDelegate<bool> SurrenderClickedDelegate = v => { };
    bool _isSync = false;
    GUIIngameSettingsScreenView _localview;
    
    HUDElement IVisibilityElement.Identifier => HUDElement.GUIIngameSettings;

    void IVisibilityElement.ShowElement()
    {
        // Setting the override alone changes nothing visible; SetupBottomPanel must run again to
        // apply it to the buttons.
        _isForcedShowFromScenarioAction = true;
        SetupBottomPanel();
    }

    void IVisibilityElement.HideElement()
    {
        _isForcedShowFromScenarioAction = false;
        SetupBottomPanel();
    }

    void IVisibilityElement.HightlightElement(Action onStopHighLight)
    {
        //do nothing
    }

    void IVisibilityElement.HightlightOffElement()
    {
        //do nothing
    }

    /// <summary>
    /// Activates only the content whose index equals tabNumber, so TabsContent order must match tab
    /// order; a number outside the array leaves every content hidden.
    /// </summary>
    void ITabViewDelegate.OnContentChanged(int tabNumber)
    {
        for (int i = 0, l = Localview.TabsContent.Length; i < l; i++)
        {
            var state = i == tabNumber;
            Localview.TabsContent[i].gameObject.SetActive(state);
        }
    }

    bool IBackActionHandler.HandleBackAction()
    {
        // Back behaves like the return button and reports the action as handled by returning true.
        OnClickBtnReturn(null);
        return true;
    }

    public bool ShouldShowExitButton
    {
        get
        { 
            // Example: a synced battle in a non-developer build gives false, and a true override
            // cannot raise it because the override is only ANDed in; in an unsynced battle, a
            // false override hides the exit.
            var isShow = GetBaseVisibilityStateForExitButton();
            
            if (_isForcedShowFromScenarioAction != null)
            {
                isShow &= _isForcedShowFromScenarioAction.Value;
            }

            return isShow;
        }
    }    

    private GUIIngameSettingsScreenView Localview
    {
        get
        {
            if (_localview == null)
            {
                // Cached after the first cast; the result is null if View is not a
                // GUIIngameSettingsScreenView.
                _localview = View as GUIIngameSettingsScreenView;
            }
            return _localview;
        }
    }

    public void OnUserInputChanged()
    {
        // Input sends the subscribe command through CheatEnterDelegate only when player debug info
        // is enabled.
        if (Director.Instance.GameConfig.GameSettings.ShowPlayerDebugInfo.Get())
        {
            CheatEnterDelegate("/cmd subscribe");
        }
    }
    
    public override void ShowWindow(int priority)
    {
        // Localview is read only after the base window has been shown.
        base.ShowWindow(priority);
        
        // The first tab is made active every time the window opens.
        Localview.TabsPanel.Init(this);
        Localview.TabsPanel.SetActiveTab(0);

        var isDevBuild = Director.Instance.GameConfig.DevelopersBuild.Get();

        // The cheat button follows the developers-build flag, and the cheats panel always starts
        // closed.
        SetActiveObject(Localview.BtnShowCheatPanel.gameObject, isDevBuild);
        SetActiveObject(Localview.CheatsPanel.gameObject, false);

        if (isDevBuild)
        {
            // Cheat subscriptions and the statistics toggle are set up only in developers builds.
            Localview.CheatsPanel.SubscribeCheatPanelButtons(CheatEnterDelegate, DisableDebugUIDelegate, _isSync);
            Localview.CheatsPanel.OnLogStatistics += onLogStatistics;
            Localview.CheatsPanel.LogStatisticsToggle.IsSelected = GameConfig.GetInstance().LogStatistics.Get();
        }
        // The bottom panel is refreshed on every open so it reflects the current override and sync
        // state.
        SetupBottomPanel();
        
        Localview.BtnReturn.Command.Clicked += OnClickBtnReturn;
        Localview.BtnSurrenderButton.Command.Clicked += OnSurrenderButtonClicked;

        Localview.TglExperimentalJoystick.Command().Toggled += OnUseExperimentalJoystickChanged;
        Localview.TglExperimentalJoystick.IsSelected = Director.Instance.GameConfig.UseJoystickWithTap.Get();
        
        Localview.TglSlimeJoystick.Command().Toggled += OnUseSlimeJoystickChanged;
        Localview.TglSlimeJoystick.IsSelected = Director.Instance.GameConfig.UseSlimeJoystick.Get();

        Localview.TglAvoidCollisions.Command().Toggled += OnAvoidCollisionsChanged;
        Localview.TglAvoidCollisions.IsSelected = Director.Instance.GameConfig.GameSettings.AvoidCollisions.Get();

        Localview.TglEnableAutoattack.Command().Toggled += OnUseAutoattackChanged;
        Localview.TglEnableAutoattack.IsSelected = Director.Instance.GameConfig.UseAutoattack.Get();

        Localview.TogleSwitchMusic.Command().Toggled += OnEnableMusicChanged;
        // An audio toggle reads as on for any value above zero; with music at 0.4 the toggle shows
        // on, and switching it off and back on stores 1, not 0.4.
        Localview.TogleSwitchMusic.IsSelected = Director.Instance.GameConfig.GameSettings.MusicValue.Get() > 0;

        Localview.TogleSwitchInGameSounds.Command().Toggled += OnInGameSoundChanged;
        Localview.TogleSwitchInGameSounds.IsSelected = Director.Instance.GameConfig.GameSettings.InGameSoundValue.Get() > 0;

        Localview.TogleSwitchVoice.Command().Toggled += OnVoiceChanged;
        Localview.TogleSwitchVoice.IsSelected = Director.Instance.GameConfig.GameSettings.VoiceValue.Get() > 0;

        Localview.TogleSwitchInterfaceSound.Command().Toggled += OnInterfaceSoundChanged;
        Localview.TogleSwitchInterfaceSound.IsSelected = Director.Instance.GameConfig.GameSettings.InterfaceSoundValue.Get() > 0;
        
        Localview.TglShowBattleEmojiOption.IsSelected = Director.Instance.GameConfig.GameSettings.ShowBattleEmojiOption.Get();
        Localview.TglShowBattleEmojiOption.Command().Toggled += OnShowBattleEmojiOptionChanged;

        Localview.TglShowOutlineOption.IsSelected = Director.Instance.GameConfig.ShowBattleOutlineOption.Get();
        Localview.TglShowOutlineOption.Command().Toggled += OnShowBattleOutlineOptionChanged;

        Localview.BtnShowCheatPanel.Command.Clicked += HandleShowCheatPanel;
        
        // The broadcast toggle is shown and wired only where broadcasting is available; HideWindow
        // checks the same flag before unsubscribing.
        if (ReplayKit4U.IsBroadcastingAvailable)
        {
            Localview.TglShowBroadcastOption.gameObject.SetActive(true);
            Localview.TglShowBroadcastOption.IsSelected = Director.Instance.GameConfig.GameSettings.ShowBroadcastOption.Get();
            Localview.TglShowBroadcastOption.Command().Toggled += OnShowBroadcastOptionChanged;
        }
        else
        {
            Localview.TglShowBroadcastOption.gameObject.SetActive(false);
        }
        
        Localview.FacebookConnectButton.Command.Clicked += connectFacebook;
        Localview.FacebookDisconnectButton.Command.Clicked += disconnectFacebook;

        // The Game Center and Google Play sections are hidden when the platform lacks them, and
        // their connect handlers are added only when the section is shown.
        if (_socialNetworks.IsGameCenterAvailable)
        {
            Localview.GameCenterParent.gameObject.SetActive(true);
            Localview.GameCenterConnectButton.Command.Clicked += connectGameCenter;
        }
        else
        {
            Localview.GameCenterParent.gameObject.SetActive(false);
        }

        if (_socialNetworks.IsGooglePlayAvailable)
        {
            Localview.GooglePlayParent.gameObject.SetActive(true);
            Localview.GooglePlayConnectButton.Command.Clicked += connectGooglePlay;
        }
        else
        {
            Localview.GooglePlayParent.gameObject.SetActive(false);
        }

        // The connect and disconnect buttons follow player info until HideWindow detaches this
        // handler.
        _playerData.PlayerInfo.Bind(onPlayerInfoUpdate, true);
    }

    public override void HideWindow()
    {
        // Every handler added in ShowWindow is removed here, so a later ShowWindow does not add
        // duplicates.
        base.HideWindow();
        
        Localview.BtnReturn.Command.Clicked -= OnClickBtnReturn;

        Localview.BtnSurrenderButton.Command.Clicked -= OnSurrenderButtonClicked;

        Localview.TglExperimentalJoystick.Command().Toggled -= OnUseExperimentalJoystickChanged;
        
        Localview.TglSlimeJoystick.Command().Toggled -= OnUseSlimeJoystickChanged;

        Localview.TglEnableAutoattack.Command().Toggled -= OnUseAutoattackChanged;
        Localview.TglAvoidCollisions.Command().Toggled -= OnAvoidCollisionsChanged;

        Localview.TogleSwitchMusic.Command().Toggled -= OnEnableMusicChanged;

        Localview.TogleSwitchInGameSounds.Command().Toggled -= OnInGameSoundChanged;

        Localview.TogleSwitchVoice.Command().Toggled -= OnVoiceChanged;

        Localview.TogleSwitchInterfaceSound.Command().Toggled -= OnInterfaceSoundChanged;

        Localview.BtnShowCheatPanel.Command.Clicked -= HandleShowCheatPanel;

        Localview.TglShowBattleEmojiOption.Command().Toggled -= OnShowBattleEmojiOptionChanged;
        Localview.TglShowOutlineOption.Command().Toggled -= OnShowBattleOutlineOptionChanged;

        if (ReplayKit4U.IsBroadcastingAvailable)
        {
            Localview.TglShowBroadcastOption.Command().Toggled -= OnShowBroadcastOptionChanged;
        }

        Localview.CheatsPanel.UnsubscribeCheatPanelButtons();
         
        _playerData.PlayerInfo.Detach(onPlayerInfoUpdate);
        Localview.FacebookConnectButton.Command.Clicked -= connectFacebook;
        Localview.FacebookDisconnectButton.Command.Clicked -= disconnectFacebook;
        Localview.GameCenterConnectButton.Command.Clicked -= connectGameCenter;
        Localview.GooglePlayConnectButton.Command.Clicked -= connectGooglePlay;
        
        Localview.CheatsPanel.OnLogStatistics -= onLogStatistics;
    }
    
    void SetupBottomPanel()
    {
        // When the exit is visible, the surrender button and the two-button background appear;
        // otherwise only the one-button background does.
        bool isExitVisible = ShouldShowExitButton;
        
        SetActiveObject(Localview.BtnSurrenderButton.gameObject, isExitVisible);
        SetActiveObject(Localview.OneButtonBack.gameObject, !isExitVisible);
        SetActiveObject(Localview.TwoButtonBack.gameObject, isExitVisible);
    }
    
    public bool GetBaseVisibilityStateForExitButton()
    {
        // Unsynced battles always allow exit; synced battles allow it only in developers builds.
        return !_isSync || Director.Instance.GameConfig.DevelopersBuild.Get();
    }
    
    public void SetCheatResult(string cheat, CHEAT_EXECUTION_STATUS status)
    {
        Localview.CheatsPanel.SetCheatResult(cheat, status);
    }

    private void HandleShowCheatPanel(View button)
    {
        // Opens the cheats panel; the next ShowWindow resets it to closed.
        Localview.CheatsPanel.gameObject.SetActive(true);
    }

    private void OnSurrenderButtonClicked(View button)
    {
        // Always passes true; what surrender does is up to whoever assigned the delegate.
        SurrenderClickedDelegate?.Invoke(true);
    }

    private void OnClickBtnReturn(View button)
    {
        // Closes through HideWindow, so all handlers are removed as well.
        HideWindow();
    }

    private void OnUseExperimentalJoystickChanged(bool value)
    {
        Director.Instance.GameConfig.SetUseJoystickWithTap(value);
    }

    private void OnUseSlimeJoystickChanged(bool value)
    {
        Director.Instance.GameConfig.SetUseSlimeJoystick(value);
    }

    private void OnAvoidCollisionsChanged(bool value)
    {
        Director.Instance.GameConfig.GameSettings.SetAvoidCollisions(value);
    }

    private void OnUseAutoattackChanged(bool value)
    {
        Director.Instance.GameConfig.SetUseAutoattack(value);
    }
    
    private void OnShowBroadcastOptionChanged(bool value)
    {
        Director.Instance.GameConfig.GameSettings.SetShowBroadcastOption(value);
    }

    private void OnShowBattleEmojiOptionChanged(bool value)
    {
        Director.Instance.GameConfig.GameSettings.SetShowBattleEmojiOption(value);
    }

    private void OnShowBattleOutlineOptionChanged(bool value)
    {
        Director.Instance.GameConfig.SetShowBattleOutlineOption(value);
    }

    private void OnEnableMusicChanged(bool isSelected)
    {
        // Music is stored as either full volume or silence; the sound and voice setters below
        // follow the same 1-or-0 rule.
        Director.Instance.GameConfig.GameSettings.SetMusicValue(isSelected ? 1f : 0f);
    }

    private void OnInGameSoundChanged(bool isSelected)
    {
        Director.Instance.GameConfig.GameSettings.SetInGameSoundValue(isSelected ? 1f : 0f);
    }

    private void OnVoiceChanged(bool isSelected)
    {
        Director.Instance.GameConfig.GameSettings.SetVoiceValue(isSelected ? 1f : 0f);
    }

    private void OnInterfaceSoundChanged(bool isSelected)
    {
        Director.Instance.GameConfig.GameSettings.SetInterfaceSound(isSelected ? 1f : 0f);
    }

    private void SetActiveObject(GameObject target, bool isActive)
    {
        // SetActive is called only when the state actually changes.
        if (target.activeSelf != isActive)
        {
            target.SetActive(isActive);
        }
    }

    private void onLogStatistics(bool logStatistics)
    {
        // Saved into the shared GameConfig instance, the same one that ShowWindow reads to set the
        // toggle.
        GameConfig.GetInstance().LogStatistics.Set(logStatistics);
    }
    
    void connectGameCenter(View button)
    {
        // The buttons do not change here; they switch only when player info updates and
        // onPlayerInfoUpdate runs.
        _socialNetworks.BindGameCenter(false);
    }

    void connectGooglePlay(View button)
    {
        _socialNetworks.BindGooglePlay(false);
    }

    void disconnectFacebook(View button)
    {
        _socialNetworks.UnbindFacebook();
    }

    void connectFacebook(View button)
    {
        _socialNetworks.BindFacebook();
    }

    void onPlayerInfoUpdate(PlayerInfo playerInfo)
    {
        // For each network, exactly one of the connect and disconnect buttons is active, chosen by
        // that network's connected flag.
        Localview.FacebookConnectButton.gameObject.SetActive(!playerInfo.IsFacebookConnected);
        Localview.FacebookDisconnectButton.gameObject.SetActive(playerInfo.IsFacebookConnected);
        Localview.GameCenterConnectButton.gameObject.SetActive(!playerInfo.IsGameCenterConnected);
        Localview.GameCenterDisconnectButton.gameObject.SetActive(playerInfo.IsGameCenterConnected);
        Localview.GooglePlayConnectButton.gameObject.SetActive(!playerInfo.IsGooglePlayConnected);
        Localview.GooglePlayDisconnectButton.gameObject.SetActive(playerInfo.IsGooglePlayConnected);
    }
}
