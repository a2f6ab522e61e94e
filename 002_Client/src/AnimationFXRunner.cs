/*
 * Animator state behaviour that runs when its state is entered. It checks that the animated object
 * has an AnchorsManager and the configured anchor, and logs an error and does nothing if either is
 * missing. Otherwise it attaches a new AnimationFXMonoBehavior carrying the serialized placement
 * and timing. Each entry adds its own component, so re-entering the state schedules another
 * effect.
 */
using Client.Utils;
using Shared.Constants;
using UnityEngine;
using Visual;

public class AnimationFXRunner : StateMachineBehaviour
{
    [SerializeField]
    private GameObject prefab;
    [SerializeField]
    private AnchorType anchorType;
    [SerializeField]
    private Vector3 fxPosition;
    [SerializeField]
    private Vector3 fxRotation;
    [SerializeField]
    private Vector3 fxScale;
    [SerializeField]
    private float offsetToCamera;
    [SerializeField]
    private bool applyParent;
    [SerializeField]
    private float startTime = 1;
    [SerializeField]
    private float autoDestroyTime = 1;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        var anchorManager = animator.gameObject.GetComponent<AnchorsManager>();
        if (anchorManager == null)
        {
            Log.e("AnchorsManager is null");
            return;
        }

        var anchor = anchorManager.GetAnchor(anchorType);
        if (anchor == null)
        {
            Log.e("anchor with name" + anchorType + " is null");
            return;
        }

        animator.gameObject.AddComponent<AnimationFXMonoBehavior>().Init(prefab, anchorType,
            startTime, autoDestroyTime, fxPosition, fxRotation, fxScale, offsetToCamera, applyParent);
        
    }
}
