/*
 * A handler told which joystick button type was tapped.
 */
using Client.UI;
using Client.Battle;

namespace Client.Control
{
    public interface IUpgradeAbilitiesHandler
    {
        void OnTap(JoystickButtonType btn);
    }
}
