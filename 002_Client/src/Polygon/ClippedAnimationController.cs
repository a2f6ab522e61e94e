/*
 * Drives a model through its legacy Animation component, for when the viewer plays clips one at a
 * time instead of using the Animator. SetupAnimator turns the Animator off and reapplies the
 * stored playback speed to every clip state, so it belongs before playing. PlayAnimation is the
 * single path that starts a clip; the index and run/idle helpers resolve a name from the
 * Animation's own state order and call it. OnAnimationChanged and CurrentAnimation change only
 * when Play actually started the clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Polygon
{
    /// <summary>
    /// Plays a model's clips one by one (its animator is off meanwhile); run and idle are the clips
    /// named with the run and idle suffixes.
    /// </summary>
    public class ClippedAnimationController : IAnimationController
    {
        readonly Animation _animation;
        readonly Animator _animator;
        /// <summary>
        /// Kept apart from the clip states so SetupAnimator can push the same speed onto them again
        /// later.
        /// </summary>
        float _playBackSpeed = Constants.AnimationSpeed;

        public ClippedAnimationController(Animation animation, Animator animator)
        {
            _animation = animation;
            _animator = animator;
        }

        public event Action<string> OnAnimationChanged;

        public string CurrentAnimation { get; private set; }

        public float PlayBackSpeed
        {
            get { return _playBackSpeed; }
            // Only the states present at this moment get the speed.
            set
            {
                _playBackSpeed = value;
                foreach (AnimationState state in _animation)
                {
                    state.speed = value;
                }
            }
        }

        /// <summary>
        /// Names come in the Animation's enumeration order, which PlayAnimationByIndex and
        /// PlayBySuffix both depend on.
        /// </summary>
        public List<string> GetAnimationList()
        {
            var names = new List<string>();
            foreach (AnimationState state in _animation)
            {
                names.Add(state.name);
            }
            return names;
        }

        public void PlayAnimation(string animation)
        {
            // Play returns false when no clip of that name can play, and then nothing is recorded
            // or raised.
            if (!_animation.Play(animation))
            {
                return;
            }
            CurrentAnimation = animation;
            if (OnAnimationChanged != null)
            {
                OnAnimationChanged(animation);
            }
        }

        public void PlayAnimationByIndex(int index)
        {
            var names = GetAnimationList();
            // An out-of-range index is ignored without error.
            if (index >= 0 && index < names.Count)
            {
                PlayAnimation(names[index]);
            }
        }

        public void PlayAnimationRun()
        {
            PlayBySuffix(Constants.RunAnimationDefaultSuffix);
        }

        public void PlayAnimationIdle()
        {
            PlayBySuffix(Constants.IdleAnimationDefaultSuffix);
        }

        public void SetupAnimator()
        {
            if (_animator != null)
            {
                // With the Animator off, the Animation plays on its own.
                _animator.enabled = false;
            }
            PlayBackSpeed = _playBackSpeed;
        }

        void PlayBySuffix(string suffix)
        {
            // The first name in list order whose end matches the suffix, ignoring case, wins; when
            // none matches, nothing plays.
            var name = GetAnimationList().Find(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
            if (name != null)
            {
                PlayAnimation(name);
            }
        }
    }
}
