/*
 * Receives minimap requests to set the camera on a world position, with optional animation, or to
 * move it there.
 */
using UnityEngine;

namespace Client.Visual.Controllers
{
    public interface IMiniMapController2Listener
    {
        void OnCameraShouldSet(Vector3 worldPos, bool animated);
        void OnCameraShouldMove(Vector3 worldPos);
    }
}
