/*
 * The game camera's behaviour (on the GameCamera prefab with its Camera): each late update it
 * looks at its target (the followed transform, else the target position) from its settings'
 * angles and distance, unless Updated is off (an animation clip moves the camera then), and tells
 * its listeners that it moved.
 */
using UnityEngine;
using Visual;

namespace Client
{
    [RequireComponent(typeof(Camera))]
    public class CameraControl2 : MonoBehaviour, IGameCamera
    {
        private static CameraControl2 sDefault;
        private CameraUtils mCameraUtils;

        public event ValueChangedDelegate<CameraUtils> OnCameraPostLateUpdate;

        public CameraSettings Settings = new CameraSettings();
        public Vector3 Offset;
        public bool Updated = true;
        public IVisualObjectTransformProvider TargetTransform;
        public Vector3 TargetPosition;

        /// <summary>The point the camera looks at now.</summary>
        public Vector3 Position { get; private set; }

        public static CameraControl2 Default { get { return sDefault; } }

        public CameraUtils CameraUtils
        {
            get
            {
                if (mCameraUtils == null)
                    mCameraUtils = new CameraUtils(GetComponent<Camera>());
                return mCameraUtils;
            }
        }

        public void SetAsDefaultGameCamera()
        {
            sDefault = this;
            GameCameraListeners.InstanceForScene(gameObject.scene).SetCamera(this);
        }

        private void LateUpdate()
        {
            if (Updated)
            {
                Position = TargetTransform != null ? TargetTransform.Position : TargetPosition;
                transform.rotation = Settings.Rotation;
                transform.position = Position + Offset + Settings.Rotation * new Vector3(0f, 0f, -Settings.Distance);
                GetComponent<Camera>().fieldOfView = Settings.FOV;
            }
            if (OnCameraPostLateUpdate != null)
                OnCameraPostLateUpdate(CameraUtils);
        }

        private void OnDestroy()
        {
            if (sDefault == this)
                sDefault = null;
        }
    }
}
