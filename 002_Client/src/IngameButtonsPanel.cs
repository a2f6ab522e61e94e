/*
 * The battle's buttons (ButtonPanel of the control panel): one ability button per joystick button
 * type, the three ability slots also as an aiming (mini-joystick) button shown instead when the
 * ability aims. It is the buttons' mediator: a button used sends the control panel an ability
 * event (its aim as the direction) or, for the attack button, an attack event. Blocked buttons
 * (silence, blind) and locked ones (end of battle) take no use.
 */
using Client.Battle;
using MobaUI;
using UnityEngine;

public class IngameButtonsPanel : MonoBehaviour, IJoystickButtonsMediator
{
    [SerializeField] private AbilityButton _attackButton;
    [SerializeField] private AbilityButton _ability1Button;
    [SerializeField] private AbilityButton _ability2Button;
    [SerializeField] private AbilityButton _ability3Button;
    [SerializeField] private AbilityButton _summonerPowerButton;
    [SerializeField] private AbilityButton _specialButton;
    [SerializeField] private AbilityButtonMiniJoystick _ability1AimButton;
    [SerializeField] private AbilityButtonMiniJoystick _ability2AimButton;
    [SerializeField] private AbilityButtonMiniJoystick _ability3AimButton;

    private IngameControlPanel _controlPanel;
    private readonly AbilityButton[] _buttons = new AbilityButton[(int)JoystickButtonType.COUNT];
    private readonly bool[] _blocked = new bool[(int)JoystickButtonType.COUNT];

    public void Init(IngameControlPanel controlPanel, Camera worldCamera, Camera guiCamera)
    {
        _controlPanel = controlPanel;
        AbilityButton[] all = { _attackButton, _ability1Button, _ability2Button, _ability3Button, _summonerPowerButton, _specialButton };
        for (int i = 0; i < all.Length; i++)
        {
            all[i].Init(this, (JoystickButtonType)i, worldCamera, guiCamera, null, null, -1);
            _buttons[i] = all[i];
        }
        AbilityButtonMiniJoystick[] aim = { _ability1AimButton, _ability2AimButton, _ability3AimButton };
        for (int i = 0; i < aim.Length; i++)
        {
            aim[i].Init(this, JoystickButtonType.ABILITY_1 + i, worldCamera, guiCamera, null, null, -1);
            aim[i].gameObject.SetActive(false);
        }
    }

    public void HideButton(JoystickButtonType type)
    {
        _buttons[(int)type].gameObject.SetActive(false);
    }

    public void ShowButton(JoystickButtonType type)
    {
        _buttons[(int)type].gameObject.SetActive(true);
    }

    public void ChangeAbility(JoystickButtonType type, bool useMiniJoystick, ushort iconId, int abilityId)
    {
        AbilityButton current = _buttons[(int)type];
        AbilityButton next = current;
        if (type >= JoystickButtonType.ABILITY_1 && type <= JoystickButtonType.ABILITY_3)
        {
            int slot = type - JoystickButtonType.ABILITY_1;
            next = useMiniJoystick ? (AbilityButton)new[] { _ability1AimButton, _ability2AimButton, _ability3AimButton }[slot]
                                   : new[] { _ability1Button, _ability2Button, _ability3Button }[slot];
        }
        if (next != current)
        {
            bool shown = current.gameObject.activeSelf;
            current.gameObject.SetActive(false);
            next.gameObject.SetActive(shown);
            _buttons[(int)type] = next;
        }
        next.ChangeIcon(iconId);
    }

    /// <summary>A cooldown with no time left enables the button again: its slot is ready.</summary>
    public void SetCooldown(JoystickButtonType type, float coolDownTime, float timeLeft)
    {
        if (timeLeft > 0f)
            _buttons[(int)type].SetCoolDown(timeLeft, coolDownTime);
        else
            _buttons[(int)type].Enable();
    }

    public void BlockButton(JoystickButtonType type)
    {
        if (!_blocked[(int)type])
        {
            _blocked[(int)type] = true;
            _buttons[(int)type].SetUnderStatus();
        }
    }

    public void UnblockButton(JoystickButtonType type)
    {
        if (_blocked[(int)type])
        {
            _blocked[(int)type] = false;
            _buttons[(int)type].ResetUnderStatus();
        }
    }

    /// <summary>Ends every button's use (the battle ended), but the one of the type given.</summary>
    public void LockButtons(JoystickButtonType except)
    {
        for (int i = 0; i < _buttons.Length; i++)
        {
            if ((JoystickButtonType)i != except)
                _buttons[i].EndBattle();
        }
    }

    public void ClearButtons()
    {
        for (int i = 0; i < _buttons.Length; i++)
            _buttons[i].Clear();
    }

    /// <summary>A pressed button is used when it reports its use; nothing is kept before.</summary>
    void IJoystickButtonsMediator.SetReadyToUseButton(AbilityButton button)
    {
    }

    void IJoystickButtonsMediator.ButtonUsed(IJoystickButton button, JoystickButtonEventArgs.EventType tapType)
    {
        if (_blocked[(int)button.JoystickButtonType])
            return;
        if (button.JoystickButtonType == JoystickButtonType.ATTACK)
        {
            _controlPanel.RaiseAttackButtonEvent(new DefaultAttackButtonEventArgs(DefaultAttackButtonEventArgs.AttackButtonState.Press));
            button.Clear();
            return;
        }
        else
        {
            Geom2d.Vector aim = button.GetButtonPosition();
            _controlPanel.RaiseAbilityButtonEvent(new JoystickButtonEventArgs(tapType, button.JoystickButtonType, aim, aim.Magnitude()));
        }
        button.AfterCast();
    }

    void IJoystickButtonsMediator.StartPressedAttackButton(bool isPressed)
    {
        _controlPanel.RaiseAttackButtonEvent(new DefaultAttackButtonEventArgs(isPressed
            ? DefaultAttackButtonEventArgs.AttackButtonState.Continue
            : DefaultAttackButtonEventArgs.AttackButtonState.Cancel));
    }

    void IJoystickButtonsMediator.SetButtonChanged(IJoystickButton button)
    {
        if (button.JoystickButtonType != JoystickButtonType.ATTACK && !_blocked[(int)button.JoystickButtonType])
        {
            Geom2d.Vector aim = button.GetButtonPosition();
            _controlPanel.RaiseAbilityButtonEvent(new JoystickButtonEventArgs(JoystickButtonEventArgs.EventType.Continue, button.JoystickButtonType, aim, aim.Magnitude()));
        }
    }
}
