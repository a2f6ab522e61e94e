using UnityEngine;
using Client.Core;
using System.Collections.Generic;
using TMPro;
using System;

public class CollectHero_HeroFadeIn : MonoBehaviour
{
    [SerializeField]
    public Camera targetCamera = null;

    [SerializeField]
    private GameObject textEffectContainer;

    //used in two possible cases pre- and post- collection

    [SerializeField]
    private Vector3 basePosition; //pre-

    [SerializeField]
    private Vector3 extendedPosition;//post-

    [Header("Animation scettings")]
    [SerializeField]
    public Animator effectAnimator = null;
    [SerializeField]
    public float preClaimTapTime = 0;

    [SerializeField]
    public float tapAnimationTime = 0;

    [Header("Name links")]
    /// <summary>
    /// minor labels, such as className and hero rarity
    /// </summary>
    [SerializeField]
    public TextMeshPro[] upperLabels = null;

    /// <summary>
    /// major labels such as Name and expanded details
    /// </summary>
    [SerializeField]
    public TextMeshPro[] mainLabels = null;

    [SerializeField]
    public float fresnelColorMul = 0f;

    [SerializeField]
    public Vector3 cameraPosition = new Vector3();

    [SerializeField]
    public Vector3 cameraRotation = new Vector3();

    /// <summary>
    /// animatedValues, coloring component animating color on the effect objects
    /// </summary>
    [Header("Animation material values")]
    [SerializeField]
    public Color colorAdd = Color.black;
    [SerializeField]
    public Color colorMul = Color.white;
    [SerializeField]
    public float fresnelPower = 1;
    [SerializeField]
    public Color fresnelColorInner = Color.white;
    [SerializeField]
    public Color fresnelColorOuter = Color.white;
    [SerializeField]
    public float matCapColorMul = 1f;

    [SerializeField]
    public bool animateCamera = true;

    /// <summary>
    /// valid materials are effect material of the effect object, on them colors will be modified according to the param
    /// </summary>
    List<Material> validMaterials = new List<Material>();

    // Use this for initialization
    void Start()
    {
        // Scans every object in the scene, so a renderer under nested objects is visited once per
        // ancestor and its materials can be added more than once; duplicates only repeat the same
        // SetColor.
        var gameObjects = GameObject.FindObjectsOfType<GameObject>();
        foreach (var gameObject in gameObjects)
        {
            var renderers = gameObject.GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                // renderer.materials gives per-renderer instances, so the colours set later do not
                // change shared material assets.
                foreach (var material in renderer.materials)
                {
                    // Only materials exposing _ColorAdd are animated; the other colour fields here
                    // are not written to materials in this code.
                    if (material.HasProperty("_ColorAdd"))
                    {
                        validMaterials.Add(material);
                    }
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (animateCamera && (targetCamera != null))
        {
            // Position is in world space while rotation is set locally, so a parented camera takes
            // its parent's rotation into account.
            targetCamera.transform.position = cameraPosition;
            targetCamera.transform.localRotation = Quaternion.Euler(cameraRotation);
        }

        // Only materials found in Start are updated; renderers created later are ignored.
        foreach (var mat in validMaterials)
        {
            mat.SetColor("_ColorAdd", colorAdd);
        }        
    }

    void OnDestroy()
    {
        // unschedule c# action, scheduled to respond on taps after some time passed
        Director.Instance.StateScheduler.UnscheduleAllByTarget(this);
    }

    /// <summary>
    /// Hashed once so each Tap and reset avoids a string lookup.
    /// </summary>
    private static int TAP_HASH = Animator.StringToHash("Tap");

    /// <summary>
    /// Triggers animator to play its 'on tap'-reaction
    /// </summary>
    /// <param name="callback">response to native tap</param>
    public void Tap(Action callback = null)
    {
        effectAnimator.SetBool(TAP_HASH, true);
        if (callback != null)
        {
            // The callback runs after tapAnimationTime, meant to line up with the end of the tap
            // animation.
            Director.Instance.StateScheduler.Schedule(callback, tapAnimationTime);
        }
    }

    public void ResetAnimator()
    {
        // Tap leaves the bool set, so this must be called before another tap can retrigger the
        // animation.
        effectAnimator.SetBool(TAP_HASH, false);
    }

    public void SetBasePosition()
    {
        textEffectContainer.transform.localPosition = basePosition;
    }

    public void SetExtendesPosition()
    {
        textEffectContainer.transform.localPosition = extendedPosition;
    }
}
