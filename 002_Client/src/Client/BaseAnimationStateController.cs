/*
 * Serves as the base for animator state behaviours: it holds a state's path hash, loop flag, event
 * list and AnimationController, each filled in by its own Setup call, and gives subclasses empty
 * Enter, Exit, Activate and Deactivate hooks. CallFunction turns an event's function name into a
 * Show or Hide call on the AnimationController, so SetupAnimator must run before any event is
 * fired.
 */
using System;
using UnityEngine;
using Visual;

namespace Client
{
    public class BaseAnimationStateController : StateMachineBehaviour
    {

#region Serialized data
        /// <summary>
        /// Serialized but hidden from the Inspector, so the hash is saved with the asset yet only
        /// set from code through SetupPathHash.
        /// </summary>
        [SerializeField, HideInInspector]
        protected int fullPathHash;

        /// <summary>
        /// Not serialized, so it starts false on each load and must be set again through
        /// SetLoopAnimationStatus.
        /// </summary>
        [NonSerialized]
        protected bool isLoopAnimationState;

#endregion


#region Non-serialized data
        protected EventData[] events;
        protected AnimationController animationController;

        public int FullPathHash
        {
            get
            {
                return fullPathHash;
            }
        }

#endregion


#region Public


        public void SetupPathHash(int fullPathHash)
        {
            this.fullPathHash = fullPathHash;
        }

        public virtual void SetupAnimator(AnimationController animationController)
        {
            this.animationController = animationController;
        }

        public void SetLoopAnimationStatus(bool isLoopAnimationState)
        {
            this.isLoopAnimationState = isLoopAnimationState;
        }

        /// <summary>
        /// Don't use this function to store events that need recurring normalized time updates. 
        /// That's both inefficient and may not be very useful anyway. 
        /// </summary>
        public void SetupEvents(EventData[] events)
        {
            this.events = events;
        }

        protected virtual void Enter()
        {
        }

        protected virtual void Exit()
        {
        }

        public virtual void Activate()
        {

        }

        public virtual void Deactivate()
        {

        }

        /// <summary>
        /// Unknown function names fall through to default and are ignored; offset is passed to Show
        /// or Hide unchanged.
        /// </summary>
        protected void CallFunction(EventData eventData, float offset)
        {
            switch(eventData.FunctionName)
            {
                // "Show" and "UnhideFX" are aliases, as are "Hide" and "HideFX" below.
                case "Show":
                case "UnhideFX":
                    this.animationController.Show(eventData.StringParameter, offset);
                    break;
                case "Hide":
                case "HideFX":
                    this.animationController.Hide(eventData.StringParameter, offset);
                    break;
                default:
                    break;
            }
        }

#endregion
    }
}
