using UnityEngine;

namespace Client
{
    /// <summary>
    /// Wraps a sub-state-machine: runs Enter once when any of its states is entered and Exit only
    /// when the animator leaves for a state outside childStates.
    /// </summary>
    public class AnimationStateMachineController : BaseAnimationStateController
    {
        private enum MessageForceMode
        {
            DontForce,
            ForceExit, // Only send the message if the state has been exited since the last time it ran. Useful for cleaning up scragly ends.
            ForceEnter, // Only send the message if the state has been entered since the last time it ran. Useful for making sure that things are fully set up properly
        }

        [System.Serializable]
        private struct StateMachineEventData
        {
            public MessageForceMode ForceMode;
            public EventData EventData;
        }

        [SerializeField]
        private Animator _animatorController;
        [SerializeField]
        private StateMachineEventData[] stateMachineEvents;
        [SerializeField]
        private BaseAnimationStateController[] childStates;

        private bool _activeStateMachine;
        
        public Animator AnimatorController
        {
            get
            {
                return _animatorController;
            }
        }
        
        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // The flag keeps Enter from running again when moving between states inside this
            // machine, since each child transition also calls OnStateEnter.
            if (_activeStateMachine == false)
            {
                _activeStateMachine = true;
                this.Enter();
            }
        }
    
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Check if the new state is also a child state of this one
            for (int i = 0; i < childStates.Length; i++)
            {
                // Reads the state the animator is in now on this layer; a match means the exit is
                // only a move between children, so nothing is torn down.
                if (animator.GetCurrentAnimatorStateInfo(layerIndex).fullPathHash == childStates[i].FullPathHash)
                {
                    // If it is, don't deactiate all the animations
                    return;
                }
            }

            if (_activeStateMachine == true)
            {
                _activeStateMachine = false;
                this.Exit();
            }
        }
        
        /// <summary>
        /// Children are activated before any events fire, so they are set up before ForceEnter
        /// events run.
        /// </summary>
        protected override void Enter()
        {
            // First, activate all of the child states
            if (childStates != null)
            {
                for (int i = 0; i < childStates.Length; i++)
                {
                    childStates[i].Activate();
                }
            }

            // Without an animation controller CallFunction has nothing to call, so events are
            // skipped but children are still activated.
            if (animationController == null || stateMachineEvents == null)
            {
                return;
            }

            for (int i = 0; i < stateMachineEvents.Length; i++)
            {
                // Only ForceEnter entries run here; DontForce entries never fire from this class.
                if (stateMachineEvents[i].ForceMode == MessageForceMode.ForceEnter)
                {
                    EventData data = stateMachineEvents[i].EventData;
                    CallFunction(data, 0);
                }
            }
        }

        protected override void Exit()
        {
            // Let our child states know that we're exiting so that they can clean themselves up
            if (childStates != null)
            {
                for (int i = 0; i < childStates.Length; i++)
                {
                    childStates[i].Deactivate();
                }
            }

            if (animationController == null || stateMachineEvents == null)
            {
                return;
            }

            for (int i = 0; i < stateMachineEvents.Length; i++)
            {
                // Only ForceExit entries run on exit, with zero offset, after children are
                // deactivated.
                if (stateMachineEvents[i].ForceMode == MessageForceMode.ForceExit)
                {
                    EventData data = stateMachineEvents[i].EventData;
                    CallFunction(data, 0);
                }
            }
        }

        /// <summary>
        /// Every copied entry gets the default ForceMode, DontForce, so none of them fires from
        /// Enter or Exit until a mode is set.
        /// </summary>
        public void SetupData(EventData[] newEvents, BaseAnimationStateController[] childStates)
        {
            this.childStates = childStates;

            // Make copies of the original events since we're storing some mutable data
            if (newEvents == null)
            {
                stateMachineEvents = null;
                return;
            }

            stateMachineEvents = new StateMachineEventData[newEvents.Length];
            for (int i = 0; i < stateMachineEvents.Length; i++)
            {
                stateMachineEvents[i] = new StateMachineEventData() { EventData = newEvents[i] };
            }
        }
    }
}
