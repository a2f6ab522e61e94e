/*
 * Maps an Animator's bool parameters to named animations. SetupAnimator must run first: it enables
 * the animator and records the bool parameter names, and until then, or without an animator,
 * PlayAnimation ignores every request. Playing a recorded name remembers it as CurrentAnimation
 * and raises OnAnimationChanged; the index, run and idle methods all go through PlayAnimation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Polygon
{
    /// <summary>
    /// Animates a model through its animator's bool parameters: playing one turns it on and the one
    /// before off, so the animator blends from one state to the next.
    /// </summary>
    public class BlendedAnimationController : IAnimationController
    {
        readonly Animator _animator;
        /// <summary>
        /// Holds only Bool-type parameter names, in the animator's order; PlayAnimation refuses any
        /// name not listed here.
        /// </summary>
        readonly List<string> _parameters = new List<string>();

        public BlendedAnimationController(Animator animator)
        {
            _animator = animator;
        }

        public event Action<string> OnAnimationChanged;

        public string CurrentAnimation { get; private set; }

        public float PlayBackSpeed
        {
            // With no animator, reading gives Constants.AnimationSpeed and setting is dropped.
            get { return _animator != null ? _animator.speed : Constants.AnimationSpeed; }
            set
            {
                if (_animator != null)
                {
                    _animator.speed = value;
                }
            }
        }

        public List<string> GetAnimationList()
        {
            // Returns a copy, so callers cannot change which names PlayAnimation accepts.
            return new List<string>(_parameters);
        }

        public void PlayAnimation(string animation)
        {
            if (_animator == null || !_parameters.Contains(animation))
            {
                return;
            }
            // On the first play CurrentAnimation is null, so nothing is switched off; replaying
            // the current name sets it false then true and still raises the event.
            if (!string.IsNullOrEmpty(CurrentAnimation))
            {
                _animator.SetBool(CurrentAnimation, false);
            }
            _animator.SetBool(animation, true);
            CurrentAnimation = animation;
            if (OnAnimationChanged != null)
            {
                OnAnimationChanged(animation);
            }
        }

        public void PlayAnimationByIndex(int index)
        {
            // An index outside the list, such as 3 with three parameters, is ignored.
            if (index >= 0 && index < _parameters.Count)
            {
                PlayAnimation(_parameters[index]);
            }
        }

        /// <summary>
        /// Does nothing unless the animator has a bool parameter with this name.
        /// </summary>
        public void PlayAnimationRun()
        {
            PlayAnimation(Constants.RunAnimationParameter);
        }

        public void PlayAnimationIdle()
        {
            PlayAnimation(Constants.IdleAnimationParameter);
        }

        public void SetupAnimator()
        {
            // Cleared first, so calling setup again replaces the list rather than duplicating
            // names.
            _parameters.Clear();
            if (_animator == null)
            {
                return;
            }
            _animator.enabled = true;
            foreach (var parameter in _animator.parameters)
            {
                if (parameter.type == AnimatorControllerParameterType.Bool)
                {
                    _parameters.Add(parameter.name);
                }
            }
        }
    }
}
