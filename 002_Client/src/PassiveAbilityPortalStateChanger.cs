using UnityEngine;
using Client.Core;

/// <summary>
/// Use to trigger GFX inside elements, with corresponding suited animation controller 
/// (such as portals).
/// </summary>
public class PassiveAbilityPortalStateChanger : MonoBehaviour {
    [SerializeField]
    public GameObject prefab = null;
    private Animator animator = null;
    private AnimatorControllerParameter[] ACparams = null;

    private GameObject fx = null;

    void Start()
    {
        fx = GameObject.Instantiate(prefab);
        fx.transform.localPosition = transform.position;
        fx.transform.localRotation = transform.rotation;
        // Parenting after setting the pose keeps the world position and rotation just assigned.
        fx.transform.parent = this.transform;
        animator = fx.GetComponent<Animator>();
        if (animator != null)
        {
            ACparams = animator.parameters;//to tmp cache any animator parameters...
        }
    }

    void Update()
    {
    }

    /// <summary>
    /// Sets the animation state to the animator from the list corresponded to the param
    /// </summary>
    /// <param name="stateName"></param>
    public void SetState(string stateName)
    {
        // Nothing happens when the prefab has no Animator, or before Start has run.
        if (ACparams == null)
        {
            return;
        }
        for (int i = 0; i < ACparams.Length; i++)
        {//have to use it since animator.SetBool trigger animation start/end events.
            // Every parameter is written each call, so exactly one bool (the one matching
            // stateName) is true; an unknown name clears them all.
            animator.SetBool(ACparams[i].name, ACparams[i].name == stateName ? true : false);
        }
    }
}
