/*
 * Drives a unit's Animator through bool parameters named by animation keys. Playing a key clears
 * the current key's bool and sets the new one, applies the speed (held at zero while frozen), and
 * fires sound stop and play events. In "strong" cases it also jumps straight to the stored state
 * at an offset computed from two times. Setup (collecting parameter names and wiring state
 * behaviours to stored records) runs once the Animator reports itself initialized: from the
 * constructor, lazily from HasParameter, or from Update. OnDisable clears the flag so setup runs
 * again. The death tween's die and revive callbacks are forwarded through public delegates, and
 * Show and Hide pass events to the storage's listeners.
 */
using System.IO;
using Client;
using Client.Core;
using Shared;
using UnityEngine;

namespace Visual
{
    public class AnimationController
    {
        #region Public

        #region Actions

        public delegate void AnimationAction();

        /// <summary>
        /// Both delegates start as empty lambdas, so Invoke has a target unless a caller assigns
        /// null.
        /// </summary>
        public AnimationAction DieByAnimation = () => { };

        public AnimationAction ReviveByAnimation = () => { };

        #endregion

        #endregion

        #region Private

        #region Animation controller

        private Animator _animator;

        private TweenUndeground tweenUndeground;

        private InSkyTween inSkyTween;

        private string unitName;

        private string _currentAnimation;

        private string[] _animationParameters;

        private BaseAnimationStateController[] mStateControllers;

        #endregion

        #region Freeze

        private bool _isFrozen;

        private const float FREEZE_SPEED = 0f;

        private const float NORMAL_SPEED = 1f;

        /// <summary>
        /// The last requested speed, kept so Freeze(false) can restore it.
        /// </summary>
        private float _speed = NORMAL_SPEED;

        #endregion

        private AnimationDataStorage animationDataStorage;
        private bool _isInited;
        private UnitSounds unitSounds;

        #endregion

        public AnimationController(string prefabPath, Animator animator, AnimationDataStorage animationDataStorage, string startAnimation,
                                   TweenUndeground tweenUndeground, InSkyTween inSkyTween)
        {
            // Used only in log text, for example a path ending in "Archer.prefab" gives "Archer".
            unitName = Path.GetFileNameWithoutExtension(prefabPath);

            this.tweenUndeground = tweenUndeground;
            this.inSkyTween = inSkyTween;
            this.animationDataStorage = animationDataStorage;

            if (tweenUndeground != null)
            {
                // The tween is reset and subscribed before any animator checks, so it is wired
                // even when the constructor returns early.
                tweenUndeground.ResetTween();

                tweenUndeground.DieByTween += OnDieByTween;
                tweenUndeground.RevieveByTween += OnReviveByTween;
            }

            if (animator == null)
            {
                Log.e("AnimationController.AnimationController: animator is null in " + prefabPath);
                return;
            }

            _animator = animator;
            unitSounds = animator.GetComponent<UnitSounds>();

            if (animator.runtimeAnimatorController == null)
            {
                Log.e("AnimationController.AnimationController: animator.runtimeAnimatorController is null with gameObject: " +
                      animator.gameObject.name);
                return;
            }

            // If the animator is not yet initialized, only this key is recorded, and the next
            // PlayAnimationByKey treats it as current and clears its bool.
            _currentAnimation = startAnimation;

            if (!_animator.isInitialized)
            {
                return;
            }

            InitController();

            PlayAnimationByKey(startAnimation, NORMAL_SPEED, Shared.Time.Zero, Shared.Time.Zero);
        }

        public Animator Animator
        {
            get { return _animator; }
        }

        private void OnReviveByTween()
        {
            ReviveByAnimation.Invoke();
        }

        private void OnDieByTween()
        {
            DieByAnimation.Invoke();
        }

        private void CollectAnimatorParameters()
        {
            var parameters = _animator.parameters;
            // Slots match the animator's parameter indices, and null parameters leave null slots.
            _animationParameters = new string[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
            {
                var item = parameters[i];
                if (item != null)
                {
                    _animationParameters[i] = item.name;
                }
            }
        }

        private void InitController()
        {
            if (_animator != null && !_isInited && _animator.isInitialized)
            {
                CollectAnimatorParameters();
                // Set before wiring, so the behaviours are configured only once per
                // initialization.
                _isInited = true;

                mStateControllers = _animator.GetBehaviours<BaseAnimationStateController>();
                if (animationDataStorage != null)
                {
                    for (int i = 0; i < mStateControllers.Length; i++)
                    {
                        mStateControllers[i].SetupAnimator(this);

                        // Each behaviour takes the first stored record with the same FullPathHash,
                        // and behaviours with no match keep their defaults. A storage with a null
                        // record array throws here.
                        for (int j = 0; j < animationDataStorage.StrongAnimationDatas.Length; j++)
                        {
                            if (mStateControllers[i].FullPathHash == animationDataStorage.StrongAnimationDatas[j].FullPathHash)
                            {
                                mStateControllers[i].SetLoopAnimationStatus(animationDataStorage.StrongAnimationDatas[j].IsLoopAnimation);
                                mStateControllers[i].SetupEvents(animationDataStorage.StrongAnimationDatas[j].Events);
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // Reached whenever any of the three conditions fails, including when setup is
                // already done.
                Log.e("Animator is null");
            }
        }

        private bool HasParameter(string parameterName)
        {
            // Reports false while the animator exists but is not initialized, so play and stop do
            // nothing then.
            if (_animator != null && !_animator.isInitialized)
            {
                return false;
            }

            if (!_isInited)
            {
                InitController();
            }

            for (int i = 0; i < _animationParameters.Length; i++)
            {
                if (_animationParameters[i] == parameterName)
                {
                    return true;
                }
            }
            return false;
        }

        public void PlayAnimationByKey(string animationKey, 
                                       float speed, 
                                       Shared.Time animStartTime, 
                                       Shared.Time unitViewTime)
        {
            if (_currentAnimation == Constants.DeathAnimationName && tweenUndeground != null)
            {
                tweenUndeground.ResetTween();
            }

            // Both tween steps run before the animator checks below, so they happen even when the
            // key turns out to be unknown.
            if (animationKey == Constants.DeathAnimationName && tweenUndeground != null)
            {
                tweenUndeground.PlayTween(GetStartAnimationTime(animStartTime, unitViewTime));
            }

            if (_animator == null || !_animator.isInitialized)
            {
                return;
            }

            if (!HasParameter(animationKey))
            {
                return;
            }

            // The old bool is cleared before the new one is set. Replaying the same key sets it
            // false and then true.
            if (!string.IsNullOrEmpty(_currentAnimation))
            {

                _animator.SetBool(_currentAnimation, false);

                if (unitSounds != null)
                {
                    unitSounds.PlaySound(_currentAnimation, UnitSounds.EventType.Stop);
                }

                if (Director.Instance.GameConfig.debugSoundEvents.Data)
                {
                    var eventInfo = string.Format("{0}_{1}_Stop", unitName, _currentAnimation);
                    Log.d("SOUND EVENT: {0}", eventInfo);
                }
            }

            _animator.SetBool(animationKey, true);

            // The speed is stored even while frozen, so unfreezing applies it.
            _speed = speed;
            _animator.speed = _isFrozen ? FREEZE_SPEED : speed;

            if (unitSounds != null)
            {
                unitSounds.PlaySound(animationKey, UnitSounds.EventType.Play);
            }

            if (Director.Instance.GameConfig.debugSoundEvents.Data)
            {
                var eventInfo = string.Format("{0}_{1}_Play", unitName, animationKey);
                Log.d("SOUND EVENT: {0}", eventInfo);
            }

            if (animationDataStorage != null && IsStrong(animStartTime, unitViewTime, animationKey))
            {
                PlayStrong(animationKey, GetStartAnimationTime(animStartTime, unitViewTime));
            }

            // Updated only after the parameter check passes, so unknown keys leave the current
            // animation as it was.
            _currentAnimation = animationKey;
        }

        private float GetStartAnimationTime(Shared.Time animStartTime, Shared.Time unitViewTime)
        {
            // For example, a view time of 12.5 s and a start of 10 s give 2.5 s. A start after the
            // view time is clamped to 0.
            var startTimeSec = (float) (unitViewTime.Seconds - animStartTime.Seconds);
            if (startTimeSec < 0f)
                startTimeSec = 0f;
            return startTimeSec;
        }

        /// <summary>
        /// A zero-millisecond start is never strong, and a start before the view time always is.
        /// Otherwise the key is strong only if some layer is already in its stored state.
        /// </summary>
        private bool IsStrong(Shared.Time startTime, Shared.Time unitViewTime, string key)
        {
            if (startTime.MilliSeconds == 0)
            {
                return false;
            }
            if (startTime < unitViewTime)
            {
                return true;
            }
            for (int i = 0; i < _animator.layerCount; i++)
            {
                var stateInfo = _animator.GetCurrentAnimatorStateInfo(i);
                if (animationDataStorage != null)
                {
                    for (int j = 0; j < animationDataStorage.StrongAnimationDatas.Length; j++)
                    {
                        if (animationDataStorage.StrongAnimationDatas[j].Key == key &&
                            animationDataStorage.StrongAnimationDatas[j].FullPathHash == stateInfo.fullPathHash)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private void PlayStrong(string animationKey, float startTime) 
        {
            AnimationDataStorage.StrongAnimationData animationData = AnimationDataStorage.StrongAnimationData.Empty;
            if (animationDataStorage != null)
            {
                for (int i = 0; i < animationDataStorage.StrongAnimationDatas.Length; i++)
                {
                    if (animationDataStorage.StrongAnimationDatas[i].Key == animationKey)
                    {
                        animationData = animationDataStorage.StrongAnimationDatas[i];
                        break;
                    }
                }
            }
            if (animationData.IsEmpty())
            {
                return;
            }
            // Normalized against the stored length, so 2.5 s into a 5 s clip gives 0.5. It is
            // clamped only below, at 0.
            var normalizedTime = Mathf.Max(startTime/animationData.Length, 0);

            int layerIndex = _animator.GetLayerIndex(animationData.LayerName);
            _animator.Play(animationData.FullPathHash, layerIndex, normalizedTime);

            // Starts at 1, so base layer 0 is never forced. Every other layer except the target is
            // sent to its "Empty" state.
            for (int j = 1; j < _animator.layerCount; j++)
            {
                if (j != layerIndex)
                {
                    _animator.Play("Empty", j);
                }
            }
        }

        /// <summary>
        /// Clears the bool only when the key is current, and leaves _currentAnimation unchanged.
        /// </summary>
        public void StopAnimationByKey(string animationKey)
        {
            if (_animator == null || !_animator.isInitialized)
            {
                return;
            }
            if (!HasParameter(animationKey))
            {
                return;
            }

            if (_currentAnimation == animationKey)
            {
                _animator.SetBool(_currentAnimation, false);
            }
        }

        public void Freeze(bool freeze)
        {
            if (_animator == null)
            {
                return;
            }
            // Repeated calls with the same value do nothing, so _speed is never overwritten with
            // the frozen speed.
            if (freeze && !_isFrozen)
            {
                _animator.speed = FREEZE_SPEED;
                _isFrozen = true;
            }
            else if (!freeze && _isFrozen)
            {
                _animator.speed = _speed;
                _isFrozen = false;
            }
        }

        public void PlayInSky(Shared.Time inTheSkyTillTime, Shared.Time worldTile)
        {
            if (inSkyTween != null)
            {
                inSkyTween.Play(inTheSkyTillTime, worldTile);
            }
            else
            {
                Log.e("FlyInSky " + unitName + " Cant fly in sky");                
            }
        }

        /// <summary>
        /// Must be called each frame by the owner. ReferenceEquals only tests for an unset
        /// reference, without Unity's destroyed-object check.
        /// </summary>
        public void Update()
        {
            if (!ReferenceEquals(_animator, null) && !_isInited && _animator.isInitialized)
            {
                InitController();
            }
        }

        public void OnDisable()
        {
            // The next Update or HasParameter reruns setup: parameters are collected again and
            // behaviours rewired.
            _isInited = false;
        }

        /// <summary>
        /// Returns the first behaviour with the hash, or null. mStateControllers is only filled by
        /// InitController, so setup must have run.
        /// </summary>
        public BaseAnimationStateController GetStateByHash(int fullPathHash)
        {
            for (int i = 0; i < mStateControllers.Length; i++)
            {
                if (mStateControllers[i].FullPathHash == fullPathHash)
                {
                    return mStateControllers[i];
                }
            }
            return null;
        }
            

        /// <summary>
        /// Calls ShowEvent on each listener in stored order. EventListeners must be non-null.
        /// </summary>
        public void Show(string arg, float afterEventOfset)
        {
            if (animationDataStorage != null)
            {
                for (int i = 0; i < animationDataStorage.EventListeners.Length; i++)
                {
                    animationDataStorage.EventListeners[i].ShowEvent(arg, afterEventOfset);
                }
            }
        }

        /// <summary>
        /// Null listeners are logged and skipped, and the remaining listeners still receive
        /// HideEvent.
        /// </summary>
        public void Hide(string arg, float beforeEventOfset)
        {
            if (animationDataStorage != null)
            {
                for (int i = 0; i < animationDataStorage.EventListeners.Length; i++)
                {
                    if (animationDataStorage.EventListeners[i] != null)
                    {
                        animationDataStorage.EventListeners[i].HideEvent(arg, beforeEventOfset);
                    }
                    else
                    {
                        Log.e("{0} have null eventListener", Animator.gameObject.name);
                    }
                }
            }
        }
    }
}
