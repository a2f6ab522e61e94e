/*
 * A gesture handler told of a long press at a position, together with the camera.
 */
using UnityEngine;

namespace Client.Control.Gesture
{
    public interface ILongPressGestureHandler : IGestureHandler
    {
        void OnLongPress(Vector2 position, Camera cam);
    }
}
