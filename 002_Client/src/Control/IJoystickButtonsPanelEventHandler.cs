/*
 * Lets the buttons panel raise button events, carrying event type, button, direction and a Geom2d
 * position, and attack events.
 */
using Client.Battle;
using Geom2d;

namespace Control
{
    public interface IJoystickButtonsPanelEventHandler
	{
		void RaiseButtonEvent(JoystickButtonEventArgs.EventType typeOfEvent, JoystickButtonType joystickButtonType, float direction, Vector position);
		void RaiseAttackEvent(DefaultAttackButtonEventArgs arg);
	}
}
