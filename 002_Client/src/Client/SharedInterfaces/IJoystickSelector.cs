/*
 * Registers joystick types, sets the active one, and raises an event carrying the selected type.
 */
using Control;
using System;
using Util;

namespace Client.SharedInterfaces
{
    public interface IJoystickSelector
    {
        event Action<JoystickManager.JoystickType> OnJoystickSelect;
        void AddJoystick(JoystickManager.JoystickType joystickType);
        void SetActiveJoystick(JoystickManager.JoystickType joystickType);
    }
}
