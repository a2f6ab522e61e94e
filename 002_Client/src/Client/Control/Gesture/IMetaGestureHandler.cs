/*
 * A gesture handler that gets each phase of a touch (began, moved, ended or canceled), each with
 * its position and the camera.
 */
using UnityEngine;

namespace Client.Control.Gesture
{
    public interface IMetaGestureHandler : IGestureHandler
    {
        void OnTouchBegan(Vector2 position, Camera cam);
        void OnTouchMoved(Vector2 position, Camera cam);
        void OnTouchEnded(Vector2 position, Camera cam);
        void OnTouchCanceled(Vector2 position, Camera cam);
    }
}
