/*
 * A [Flags] enum of joystick conditions with power-of-two values, so they combine bitwise, plus a
 * struct that pairs a game object with a joystick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Client.Control
{
    [Flags]
    public enum JoystickState
    {
        None = 0,
        Inactive = 1,
        Locked = 2,
        OnCooldown = 4,
        Blocked = 8,
        Disabled = 16
    }

    public struct JoystickVisibilityPair
    {
        public GameObject Object;
        public TapJoystick Joystick;
    }
}
