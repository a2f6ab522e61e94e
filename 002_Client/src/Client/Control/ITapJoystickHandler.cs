/*
 * Callbacks for a joystick identified by an int id: tap, press, long press, movement with power,
 * direction and a cancel-zone flag, cancel, and release.
 */
using UnityEngine;
namespace Client.Control
{
    public interface ITapJoystickHandler
    {
        void OnTap(int id, Vector2 screenPos);
        void OnPress(int id);
        void OnLongPress(int id);
        void OnMove(int id, float power, Vector2 direction, bool cancelZone);
        void OnCancel(int id);
        void OnRelease(int id, float power, Vector2 direction);
    }
}
