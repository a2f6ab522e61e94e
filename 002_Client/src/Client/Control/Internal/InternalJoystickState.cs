/*
 * Internal joystick states, numbered implicitly from zero with Idle first.
 */
using UnityEngine;
namespace Client.Control.Internal
{
    public enum InternalJoystickState
    {
        Idle,
        Pressed,
        LongPresses,
        Moved,
        CanCancel,
        Disabled,
        Locked,
        Inactive
    }
}
