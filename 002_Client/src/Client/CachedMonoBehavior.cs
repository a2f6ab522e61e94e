/*
 * Base of the visual behaviours that change their object's pose each frame: OnUpdate runs each
 * Update, or each LateUpdate when the subclass asks for it (to follow what moved in Update, as the
 * camera does). A Position set is kept until ApplyPosition writes it to the transform, which
 * happens after each OnUpdate; until then Position reads the transform.
 */
using UnityEngine;

namespace Client
{
    public abstract class CachedMonoBehavior : MonoBehaviour
    {
        private readonly bool mUseLateUpdate;
        private Transform mTransform;
        private Vector3 mPosition;
        private bool mPositionSet;

        protected CachedMonoBehavior(bool useLateUpdate)
        {
            mUseLateUpdate = useLateUpdate;
        }

        protected Transform CachedTransform
        {
            get { return mTransform != null ? mTransform : (mTransform = transform); }
        }

        public Vector3 Position
        {
            get { return mPositionSet ? mPosition : CachedTransform.position; }
            set
            {
                mPosition = value;
                mPositionSet = true;
            }
        }

        public Quaternion Rotation
        {
            get { return CachedTransform.rotation; }
        }

        public Vector3 Scale
        {
            get { return CachedTransform.localScale; }
            set { CachedTransform.localScale = value; }
        }

        protected int ChildCount
        {
            get { return CachedTransform.childCount; }
        }

        protected Transform GetChild(int index)
        {
            return CachedTransform.GetChild(index);
        }

        /// <summary>
        /// The transform of the object that is shown.
        /// </summary>
        protected virtual Transform ShowTransform()
        {
            return CachedTransform;
        }

        protected void ApplyPosition()
        {
            if (mPositionSet)
            {
                CachedTransform.position = mPosition;
                mPositionSet = false;
            }
        }

        /// <summary>
        /// Turns the object to look at the point, its up axis towards up.
        /// </summary>
        protected void LookAt(Vector3 target, Vector3 up)
        {
            CachedTransform.rotation = Quaternion.LookRotation(target - Position, up);
        }

        private void Awake()
        {
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnUpdate()
        {
        }

        private void Update()
        {
            if (!mUseLateUpdate)
            {
                Tick();
            }
        }

        private void LateUpdate()
        {
            if (mUseLateUpdate)
            {
                Tick();
            }
        }

        private void Tick()
        {
            OnUpdate();
            ApplyPosition();
        }
    }
}
