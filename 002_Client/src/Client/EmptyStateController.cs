/*
 * When its state is entered, restarts the state hashed from "Idle" at time zero.
 */
using UnityEngine;

namespace Client
{
    public class EmptyStateController : StateMachineBehaviour
    {
        private int idleHash;

        private void Awake()
        {
            this.idleHash = Animator.StringToHash("Idle");
        }

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            // Always targets layer 0, whatever layerIndex the state runs on.
            animator.Play(idleHash, 0, 0.0f);
        }
    }
}
