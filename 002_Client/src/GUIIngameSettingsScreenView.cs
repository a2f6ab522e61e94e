/*
 * Holds the references that the settings controller reads and wires: return and surrender buttons,
 * the two bottom backgrounds, the tab panel with its content roots, and toggles and buttons for
 * general, control, audio, social and debug settings. The Header attributes only group these
 * fields in the Inspector.
 */
using UnityEngine;
using UISystem;

public class GUIIngameSettingsScreenView : View
{
    public UIButtonView BtnReturn;
    public UIButtonView BtnSurrenderButton;

    /// <summary>
    /// The controller shows exactly one of these two: TwoButtonBack when the exit is visible,
    /// OneButtonBack otherwise.
    /// </summary>
    [Header("Bottom buttons")]
    public RectTransform OneButtonBack;
    public RectTransform TwoButtonBack;

    [Header("Settings")]
    public TabPanelView TabsPanel;
    /// <summary>
    /// Entry i must be the content for tab i, because the controller activates content by tab
    /// number.
    /// </summary>
    public RectTransform[] TabsContent;

    #region Tabs

    #region Settings(general)

    [Header("Settings(general)")]
    public UIToggleView TglShowBattleEmojiOption;
    public UIToggleView TglShowOutlineOption;
    
    #endregion

    #region Settings(controls)

    [Header("Settings(controls)")]
    public UIToggleView TglSlimeJoystick;
    public UIToggleView TglExperimentalJoystick;
    public UIToggleView TglEnableAutoattack;
    public UIToggleView TglAvoidCollisions;

    #endregion

    #region Settings(audio)

    [Header("Settings(audio)")]
    public UIToggleView TogleSwitchMusic;
    public UIToggleView TogleSwitchInGameSounds;
    public UIToggleView TogleSwitchVoice;
    public UIToggleView TogleSwitchInterfaceSound;

    #endregion

    #region Settings(social)

    [Header("Settings(social)")]
    public UIToggleView TglShowBroadcastOption;

    [Header("Settings(social)facebook")]
    public UIButtonView FacebookConnectButton;
    public UIButtonView FacebookDisconnectButton;

    [Header("Settings(social)gamecenter")]
    public RectTransform GameCenterParent;
    public UIButtonView GameCenterConnectButton;
    public UIButtonView GameCenterDisconnectButton;

    [Header("Settings(social)googleplay")]
    public RectTransform GooglePlayParent;
    public UIButtonView GooglePlayConnectButton;
    public UIButtonView GooglePlayDisconnectButton;

    #endregion

    #region Debug

    [Header("Debug")]
    public UIButtonView BtnShowCheatPanel;
    public BattleCheatsView CheatsPanel;
    
    #endregion

    #endregion

    public override void Show(int priority)
    {
        base.Show(priority);
        // The tab panel is shown with its own sibling index as priority, so its priority follows
        // its place in the hierarchy.
        TabsPanel.Show(TabsPanel.transform.GetSiblingIndex());
    }

    public override void Hide()
    {
        base.Hide();
        // The tab panel is hidden together with the window, after the base view.
        TabsPanel.Hide();
    }
}
