/*
 * The battle's controls on the joystick window: the move stick (a TapJoystick) and the buttons
 * panel (ButtonPanel: attack, three abilities, the summoner power, the special button). It turns
 * the stick's moves and taps and the buttons' uses into the events the joystick controller passes
 * on, and registers the panel with the HUD's visibility controller as the joystick element.
 */
using System;
using Client.Battle;
using Client.Control;
using Client.Visual.Controllers;
using MobaUI;
using Shared.Battle;
using UnityEngine;

public class IngameControlPanel : MonoBehaviour, ITapJoystickHandler
{
    [SerializeField] private TapJoystick _moveJoystick;
    [SerializeField] private IngameButtonsPanel _buttonPanel;
    [SerializeField] private Camera _guiCamera;

    private JoystickView _view;
    private JoystickVisibility _visibility;

    public event Action<JoystickButtonEventArgs> AbilityButtonEvent = delegate { };
    public event Action<DefaultAttackButtonEventArgs> AttackButtonEvent = delegate { };
    public event Action<Vector2, float> MoveEvent = delegate { };
    public event Action<Vector2> TapEvent = delegate { };
    public event Action TouchBeganEvent = delegate { };

    /// <summary>The tap-to-move stick (on) or the classic stick (off); both are the one stick here.</summary>
    public bool UseExperimentalJoystick { get; set; }

    public bool UseSlimeJoystick { get; set; }

    public IngameButtonsPanel ButtonPanel { get { return _buttonPanel; } }

    public void Init(JoystickView view)
    {
        _view = view;
        _moveJoystick.Init(this);
        Camera worldCamera = Client.CameraControl2.Default != null ? Client.CameraControl2.Default.GetComponent<Camera>() : _guiCamera;
        _buttonPanel.Init(this, worldCamera, _guiCamera);
    }

    public void RegisterJoystick(IVisibilityController visibilityController)
    {
        if (_visibility == null)
            _visibility = new JoystickVisibility(this);
        visibilityController.RegisterElement(_visibility);
    }

    public void UnregisterJoystick(IVisibilityController visibilityController)
    {
        if (_visibility != null)
            visibilityController.UnregisterElement(_visibility);
    }

    public void ResetControls()
    {
        _moveJoystick.ResetJoystick();
        MoveEvent(Vector2.zero, 0f);
        _buttonPanel.ClearButtons();
    }

    public void RefreshControls()
    {
        _buttonPanel.ClearButtons();
    }

    public void ApplyJoystickState(JoystickState state)
    {
        bool locked = (state & (JoystickState.Locked | JoystickState.Disabled | JoystickState.Blocked)) != 0;
        _moveJoystick.SetLocked(locked);
        if (locked)
            MoveEvent(Vector2.zero, 0f);
    }

    internal void RaiseAbilityButtonEvent(JoystickButtonEventArgs args)
    {
        AbilityButtonEvent(args);
    }

    internal void RaiseAttackButtonEvent(DefaultAttackButtonEventArgs args)
    {
        AttackButtonEvent(args);
    }

    void ITapJoystickHandler.OnTap(int id, Vector2 screenPos)
    {
        TapEvent(screenPos);
    }

    void ITapJoystickHandler.OnPress(int id)
    {
        TouchBeganEvent();
    }

    void ITapJoystickHandler.OnLongPress(int id)
    {
    }

    void ITapJoystickHandler.OnMove(int id, float power, Vector2 direction, bool cancelZone)
    {
        MoveEvent(direction, power);
    }

    void ITapJoystickHandler.OnCancel(int id)
    {
        MoveEvent(Vector2.zero, 0f);
    }

    void ITapJoystickHandler.OnRelease(int id, float power, Vector2 direction)
    {
        MoveEvent(Vector2.zero, 0f);
    }

    /// <summary>The panel as the HUD element the visibility controller shows and hides.</summary>
    private sealed class JoystickVisibility : IVisibilityElement
    {
        private readonly IngameControlPanel _panel;

        public JoystickVisibility(IngameControlPanel panel)
        {
            _panel = panel;
        }

        public HUDElement Identifier { get { return HUDElement.JoystickMove; } }

        public void ShowElement()
        {
            _panel.gameObject.SetActive(true);
        }

        public void HideElement()
        {
            _panel.gameObject.SetActive(false);
        }

        public void HightlightElement(Action onStopHighLight)
        {
        }

        public void HightlightOffElement()
        {
        }
    }
}
