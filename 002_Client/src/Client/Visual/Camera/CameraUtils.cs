/*
 * What the battle's camera-facing objects read of the game camera after it has moved in a frame:
 * its position and rotation.
 */
using UnityEngine;

namespace Client
{
    public class CameraUtils
    {
        private readonly Camera mCamera;

        public CameraUtils(Camera camera)
        {
            mCamera = camera;
        }

        public Camera Camera { get { return mCamera; } }
        public Vector3 Position { get { return mCamera.transform.position; } }
        public Quaternion Rotation { get { return mCamera.transform.rotation; } }
    }

    /// <summary>
    /// A camera behaviour that offers its CameraUtils.
    /// </summary>
    public interface IGameCamera
    {
        CameraUtils CameraUtils { get; }
    }
}
