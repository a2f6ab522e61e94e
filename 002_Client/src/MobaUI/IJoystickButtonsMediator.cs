/*
 * Coordinates joystick buttons; a button reports here when it is ready, when it is used with a
 * given tap type, when attack is pressed, or when it changes.
 */
using Client.Battle;

namespace MobaUI
{
    public interface IJoystickButtonsMediator
    {
        void SetReadyToUseButton(AbilityButton button);

        void ButtonUsed(IJoystickButton button,
            JoystickButtonEventArgs.EventType tapType = JoystickButtonEventArgs.EventType.ShortTap);

        void StartPressedAttackButton(bool isPressed);
        void SetButtonChanged(IJoystickButton button);
    }
}
