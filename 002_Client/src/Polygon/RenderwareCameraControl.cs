using Client;
using UnityEngine;

namespace Polygon
{
    public class RenderwareCameraControl : MonoBehaviour, IGameCamera
    {
        private CameraUtils cameraUtils;
        public CameraUtils CameraUtils { get { return cameraUtils; } }
    }
}
