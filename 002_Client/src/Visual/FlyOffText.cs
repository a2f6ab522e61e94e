/*
 * Animates one floating number above a unit. Init sets the text, materials and start time. One of
 * the Update...Config methods then picks a FlyOffTextConfig (damage by type, increase and
 * critical, or heal, exp or gold) and copies it into _textConfig. OnUpdate reads that copy each
 * frame against elapsed time to drive scale, color and camera-relative drift. It calls
 * OnAnimationFinished once progress passes 1. Without a camera the text only scales and fades
 * where it stands.
 */
using Client;
using System;
using UnityEngine;

namespace Visual
{
    public class FlyOffText : CachedMonoBehavior, ISetVisibility, Client.IGameCameraListener
    {
        /// <summary>
        /// Holds the looks for one side of combat; the optional entries fall back to required ones
        /// in GetConfig, so an asset may leave them empty.
        /// </summary>
        [Serializable]
        public struct DamageStruct
        {
            [Tooltip("Required")]
            public FlyOffTextConfig normal;

            [Tooltip("Can be replaced with normal")]
            public FlyOffTextConfig normalIncreased;

            [Tooltip("Required")]
            public FlyOffTextConfig magic;

            [Tooltip("Can be replaced with magic")]
            public FlyOffTextConfig magicIncreased;

            [Tooltip("Required")]
            public FlyOffTextConfig pure;

            [Tooltip("Can be replaced with pure")]
            public FlyOffTextConfig pureIncreased;

            [Tooltip("Can be replaced with normal")]
            public FlyOffTextConfig critical;

            [Tooltip("Can be replaced with critical, or with normalIncreased, or with normal")]
            public FlyOffTextConfig criticalIncreased;

            /// <summary>
            /// Only normal damage can look critical, and only when critical is assigned; magic and
            /// pure ignore isCritical. Example: normal, increased and critical with
            /// criticalIncreased unset gives critical; with critical unset it gives normalIncreased
            /// or, failing that, normal. A damageType outside the three cases returns null.
            /// </summary>
            public FlyOffTextConfig GetConfig(DamageType damageType, bool isIncreased, bool isCritical)
            {
                FlyOffTextConfig result = null;
                switch (damageType)
                {
                    case DamageType.Normal:
                        if (isIncreased)
                        {
                            if (isCritical && critical != null)
                            {
                                result = criticalIncreased != null ? criticalIncreased : critical;
                            }
                            else
                            {
                                result = normalIncreased != null ? normalIncreased : normal;
                            }
                        }
                        else
                        {
                            if (isCritical && critical != null)
                            {
                                result = critical;
                            }
                            else
                            {
                                result = normal;
                            }
                        }
                        break;
                    case DamageType.Magic:
                        if (isIncreased)
                        {
                            result = magicIncreased != null ? magicIncreased : magic;
                        }
                        else
                        {
                            result = magic;
                        }
                        break;
                    case DamageType.Pure:
                        if (isIncreased)
                        {
                            result = pureIncreased != null ? pureIncreased : pure;
                        }
                        else
                        {
                            result = pure;
                        }
                        break;
                }

                return result;
            }
        }

        public enum DamageType
        {
            Normal,
            Magic,
            Pure,
        }

        public delegate void OnAnimationFinishedDelegate(FlyOffText text);

        /// <summary>
        /// Text and shadow always carry the same string; the shadow keeps its own color and only
        /// copies the text's alpha.
        /// </summary>
        [Header("Components")]
        [SerializeField]
        private TextMesh _text;

        [SerializeField]
        private TextMesh _shadow;

        /// <summary>
        /// Depth added along the camera's forward axis in OnUpdate, after the offset is rotated
        /// into camera space.
        /// </summary>
        [SerializeField]
        private float _cameraZOffset;

        [SerializeField]
        private string _criticalSymbol;

        /// <summary>
        /// Two damage sets, chosen by the isIncomDamage flag in UpdateHPConfig.
        /// </summary>
        [Header("Configs")]
        [SerializeField]
        private DamageStruct incomDamage;

        [SerializeField]
        private DamageStruct outcomDamage;

        [SerializeField]
        private FlyOffTextConfig _healConfig;

        [SerializeField]
        private FlyOffTextConfig _expConfig;

        [SerializeField]
        private FlyOffTextConfig _goldConfig;

        [SerializeField]
        private FlyOffTextCommonConfig _commonConfig;

        [Tooltip("Set if base(main) camera doesn't target for component")]
        [Header("Custom camera")]
        [SerializeField]
        public CameraUtils targetCamera;

        /// <summary>
        /// Only its alpha is ever changed, so the shadow stays black while fading in step with the
        /// text.
        /// </summary>
        private Color _shadowColor = Color.black;

        protected CameraUtils mCamera;

        protected bool mIsCameraNewSet;

        public OnAnimationFinishedDelegate OnAnimationFinished;

        private MeshRenderer _textRenderer;

        private MeshRenderer _shadowRenderer;

        /// <summary>
        /// Set in Init; OnUpdate measures elapsed seconds from it.
        /// </summary>
        private float _startTime;

        /// <summary>
        /// Captured in ApplySelectedConfig from wherever the object stands then, so the object must
        /// be placed before a config is applied.
        /// </summary>
        private Vector3 _startPosition;

        private Vector3 _cachedScale;

        private Color _cachedColor;

        /// <summary>
        /// Per-instance values filled from the chosen asset; OnUpdate reads only this, never the
        /// asset itself.
        /// </summary>
        private IngameConfig _textConfig;

        public FlyOffText()
            : base(true)
        {
        }

        /// <summary>
        /// Both TextMesh fields must be assigned, because GetComponent is called on them directly.
        /// When targetCamera is assigned it replaces mCamera right after listener registration;
        /// otherwise mCamera keeps the value it has at that point.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            _textRenderer = _text.GetComponent<MeshRenderer>();
            _shadowRenderer = _shadow.GetComponent<MeshRenderer>();
            _textConfig = new IngameConfig();
            GameCameraListeners.InstanceForScene(gameObject.scene).AddListener(this, fire: true);
            mCamera = targetCamera ?? mCamera;
            mIsCameraNewSet = (mCamera != null);
        }

        /// <summary>
        /// Undoes the registration made in OnAwake so the scene's camera listeners no longer hold
        /// this object.
        /// </summary>
        protected void OnDestroy()
        {
            GameCameraListeners.InstanceForScene(gameObject.scene).RemoveListener(this);
        }

        /// <summary>
        /// Call before applying a config: it stamps _startTime, which starts the animation clock.
        /// Both materials are replaced with ones acquired from the scene's RenderQueueManager at
        /// the HealthText order. The critical symbol goes on both meshes so text and shadow match.
        /// </summary>
        public void Init(string text, bool isCritical)
        {
            RenderQueueManager renderQueueManager = RenderQueueManager.InstanceForScene(gameObject.scene);
            _textRenderer.material = renderQueueManager.Acquire(_textRenderer.sharedMaterial, RenderQueueManager.RenderOrder.HealthText);
            _shadowRenderer.material = renderQueueManager.Acquire(_shadowRenderer.sharedMaterial, RenderQueueManager.RenderOrder.HealthText);
            _text.text = (isCritical ? (_criticalSymbol + text) : text);
            _shadow.text = (isCritical ? (_criticalSymbol + text) : text);
            _startTime = Time.time;
        }

        /// <summary>
        /// Negative damage counts as a hit; zero or positive counts as healing, which always uses
        /// _healConfig. The increase flag is computed in both cases but read only on the hit path.
        /// CalculateXSpeed must run just before FillIngameConfig, because the random speed is
        /// stored on the config asset that other texts may share.
        /// </summary>
        public void UpdateHPConfig(int damage, bool isCritical, DamageType damageType, int targetMaxHealth, int targetTeamLevel, bool isIncomDamage)
        {
            bool flag = IsDamageIncreased(damage, targetMaxHealth, targetTeamLevel, isIncomDamage);
            if (damage < 0)
            {
                DamageStruct damageStruct = isIncomDamage ? incomDamage : outcomDamage;
                FlyOffTextConfig config = damageStruct.GetConfig(damageType, flag, isCritical);
                config.CalculateXSpeed();
                config.FillIngameConfig(ref _textConfig);
            }
            else
            {
                _healConfig.CalculateXSpeed();
                _healConfig.FillIngameConfig(ref _textConfig);
            }
            ApplySelectedConfig();
        }

        public void UpdateExpConfig(int exp)
        {
            _expConfig.CalculateXSpeed();
            _expConfig.FillIngameConfig(ref _textConfig);
            ApplySelectedConfig();
        }

        public void UpdateGoldConfig(int gold)
        {
            _goldConfig.CalculateXSpeed();
            _goldConfig.FillIngameConfig(ref _textConfig);
            ApplySelectedConfig();
        }

        /// <summary>
        /// Puts the text in its time-zero state so the first frame doesn't jump: gradient and scale
        /// at 0, position raised by the y curve at 0. _startPosition is kept without that offset,
        /// because OnUpdate adds the curve value to it afresh each frame.
        /// </summary>
        protected void ApplySelectedConfig()
        {
            _cachedColor = _textConfig.color.Evaluate(0f);
            _text.color = _cachedColor;
            _shadowColor.a = _cachedColor.a;
            _shadow.color = _shadowColor;
            UpdateCachedScale(0f);
            Scale = _cachedScale;
            _startPosition = Position;
            Vector3 b = new Vector3(0f, _textConfig.yMoveCurve.Evaluate(0f));
            Position = (_startPosition + b);
            ApplyPosition();
        }

        /// <summary>
        /// Example: a duration of 1.5 with 0.75 s elapsed gives progress 0.5, so curves and
        /// gradient are read at 0.5. X drift uses raw seconds, so an xSpeed of -0.4 gives -0.3.
        /// </summary>
        protected override void OnUpdate()
        {
            float num = Time.time - _startTime;
            float num2 = num / _textConfig.duration;
            UpdateCachedScale(num2);
            Scale = _cachedScale;
            _cachedColor = _textConfig.color.Evaluate(num2);
            _text.color = _cachedColor;
            _shadowColor.a = _cachedColor.a;
            _shadow.color = _shadowColor;
            if (mCamera != null)
            {
                // The offset is built in camera space and then rotated by the camera, so drift
                // runs sideways and up on screen whatever the view angle.
                Position = _startPosition + mCamera.Rotation * new Vector3(_textConfig.xSpeed * num, _textConfig.yMoveCurve.Evaluate(num2), _cameraZOffset);
                // Looking at a point one camera-forward step ahead, with the camera's up axis,
                // makes the text face the same way as the camera.
                LookAt(Position + mCamera.Axis(Axis.Z), mCamera.Axis(Axis.Y));
            }

            // Fires on the first update past full duration and again on each later OnUpdate call
            // while this keeps running.
            if (num2 > 1f)
            {
                OnAnimationFinished(this);
            }
        }

        protected void UpdateCachedScale(float time)
        {
            float num = _textConfig.scaleCurve.Evaluate(time);
            _cachedScale.x = num;
            _cachedScale.y = num;
            _cachedScale.z = num;
        }

        /// <summary>
        /// Incoming damage is compared as a share of the target's maximum health; outgoing damage
        /// as a flat amount that grows with targetTeamLevel. With the default common config, 50
        /// damage on 200 max health gives 0.25, which is at least 0.2, so it is increased. Outgoing
        /// damage at team level 3 needs 120 + 36 * 3 = 228, so 250 counts and 200 does not.
        /// </summary>
        protected bool IsDamageIncreased(int damage, int targetMaxHealth, int targetTeamLevel, bool isIncomDamage)
        {
            bool result = false;
            float num = Mathf.Abs(damage);
            if (isIncomDamage)
            {
                float num2 = num / (float)targetMaxHealth;
                result = (num2 >= _commonConfig.maxHealthThreshold);
            }
            else
            {
                int num3 = _commonConfig.teamLevelCoefficient + _commonConfig.teamLevelMultiplier * targetTeamLevel;
                result = ((float)num >= (float)num3);
            }

            return result;
        }

        /// <summary>
        /// Switches only the two renderers, leaving the component and its animation state as they
        /// are.
        /// </summary>
        public bool Visible
        {
            set
            {
                _textRenderer.enabled = value;
                _shadowRenderer.enabled = value;
            }
        }

        /// <summary>
        /// Every camera change in the scene replaces mCamera, unless targetCamera is assigned, in
        /// which case targetCamera is kept.
        /// </summary>
        void Client.IGameCameraListener.OnCameraSet(Client.IGameCamera newCamera)
        {
            mCamera = targetCamera != null ? targetCamera : newCamera.CameraUtils;
            mIsCameraNewSet = true;
        }
    }
}
