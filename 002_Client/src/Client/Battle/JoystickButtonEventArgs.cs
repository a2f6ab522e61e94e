/*
 * What the player did with an ability button: tapped it (ShortTap), is still aiming with it
 * (Continue: the direction and power change), let it go after aiming (Released) or cancelled it
 * (CancelPressed). Direction is the aim on the battle plane, Power how far, 0 to 1.
 */
using Geom2d;

namespace Client.Battle
{
    public class JoystickButtonEventArgs
    {
        public enum EventType
        {
            ShortTap,
            Continue,
            Released,
            CancelPressed,
        }

        public JoystickButtonEventArgs(EventType eventType, JoystickButtonType buttonType, Vector direction, float power)
        {
            Event = eventType;
            ButtonType = buttonType;
            Direction = direction;
            Power = power;
        }

        public EventType Event { get; private set; }

        public JoystickButtonType ButtonType { get; private set; }

        public Vector Direction { get; private set; }

        public float Power { get; private set; }

        public override string ToString()
        {
            return ButtonType + ":" + Event + "(" + Direction + ", " + Power + ")";
        }
    }
}
