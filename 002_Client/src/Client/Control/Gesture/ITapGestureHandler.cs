/*
 * A gesture handler told of a tap at a position, together with the camera.
 */
using UnityEngine;

namespace Client.Control.Gesture
{
    public interface ITapGestureHandler : IGestureHandler
    {
        void OnTap(Vector2 position, Camera cam);
    }
}
