/*
 * Sizes a tutorial frame through shader parameters. Every frame, _workingSize, skew and scale are
 * written into "_Offset_Skew" and "_Scale" on the frame and filling renderers, skipping either one
 * that is unassigned. _workingSize is size scaled by 0.68 in x and 0.7 in y, recomputed in Awake,
 * in SetSize, and each frame while RescaleNow is set.
 */
using UnityEngine;

public class TutorialFrameSize : MonoBehaviour
{
    [SerializeField]
    public Renderer frameMaterial;
    [SerializeField]
    public Renderer fillingMaterial;
    [SerializeField]
    public bool RescaleNow = false;

    [SerializeField]
    public Vector2 size = Vector2.one;

    public Vector2 _workingSize = Vector2.zero;

    [SerializeField]
    public float scale = 1f;

    [SerializeField]
    public float skew = -0.03f;

    [SerializeField]
    public bool Rescale = true;

    private void Awake()
    {
        RescaleNow = false;

        // Example: size (2, 1) gives _workingSize (1.36, 0.7).
        _workingSize.x = size.x * 0.68f;
        _workingSize.y = size.y * 0.7f;
    }

    /// <summary>
    /// update frame shader parameters 
    /// </summary>
    void Update()
    {
        // While RescaleNow is true, size edits made in the inspector take effect on the next
        // frame; Awake clears it so it starts off.
        if (RescaleNow)
        {
            _workingSize.x = size.x * 0.68f;
            _workingSize.y = size.y * 0.7f;
        }

        if (frameMaterial != null)
        {
            // The Vector4 is built from three values, so its w component is zero.
            frameMaterial.material.SetVector("_Offset_Skew", new Vector4(_workingSize.x, _workingSize.y, skew));
            frameMaterial.material.SetFloat("_Scale", scale);
        }
        if (fillingMaterial != null)
        {
            fillingMaterial.material.SetVector("_Offset_Skew", new Vector4(_workingSize.x, _workingSize.y, skew));
            fillingMaterial.material.SetFloat("_Scale", scale);
        }
    }

    /// <summary>
    /// it uses size values and rescale metwhod
    /// </summary>
    /// <param name="newSize"></param>
    public void SetSize(Vector2 newSize)
    {
        // With Rescale false, the new size is ignored and the last _workingSize stays in use.
        if (Rescale)
        {
            size = newSize;
            _workingSize.x = size.x * 0.68f;
            _workingSize.y = size.y * 0.7f;
        }
    }

    /// <summary>
    /// use scale method to set correct values
    /// </summary>
    /// <param name="newScale"></param>
    public void SetScale(float newScale)
    {
        if (Rescale)
        {
            scale = newScale;
        }
    }
}
