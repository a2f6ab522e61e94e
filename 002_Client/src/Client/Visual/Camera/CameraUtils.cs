/*
 * What the battle's camera-facing objects read of the game camera after it has moved in a frame:
 * its position, rotation, transform and axes.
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
        public Transform transform { get { return mCamera.transform; } }

        /// <summary>
        /// The camera's axis in the world (Z: where it looks, Y: its up).
        /// </summary>
        public Vector3 Axis(Axis axis)
        {
            switch (axis)
            {
                case Client.Axis.X: return Rotation * Vector3.right;
                case Client.Axis.Y: return Rotation * Vector3.up;
                default: return Rotation * Vector3.forward;
            }
        }
    }

    public enum Axis
    {
        X,
        Y,
        Z,
    }

    /// <summary>
    /// A camera behaviour that offers its CameraUtils.
    /// </summary>
    public interface IGameCamera
    {
        CameraUtils CameraUtils { get; }
    }
}
