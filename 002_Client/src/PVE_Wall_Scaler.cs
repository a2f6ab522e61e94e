using UnityEngine;

/// <summary>
/// Placed on the wall which is used to surround the playing field when hero doors are open
/// its taks is to adjust tiling of the wall to keep the pattern on it uniform regardless 
/// of its scale
/// </summary>
public class PVE_Wall_Scaler : MonoBehaviour {

    /// <summary>
    /// Renderer surface, for which property will be set
    /// </summary>
    [SerializeField]
    public Renderer material = null;

    /// <summary>
    /// Value -> tex tiling parameter 
    /// </summary>
    [SerializeField]
    public Vector4 uvTransform = new Vector4();

    /// <summary>
    /// Name of the parameter tied with uv tiling of material
    /// </summary>
    [SerializeField]
    public string attrName = "_MainTex_ST";

    /// <summary>
    /// Update is called once per frame.
    /// </summary>
    void Update ()
    {
        // Horizontal diagonal of the scale; y is ignored. For x 1 and z 1, sqrt(2) is about 1.41,
        // so the divisor of 1.4 gives a tile factor near 1.
        float tileMetrick = Mathf.Sqrt(transform.localScale.x * transform.localScale.x + transform.localScale.z * transform.localScale.z);
        tileMetrick /= 1.4f; // 1.4 - is a scale of the prefab, with which all looks as it should, scaling downward gives us growing 'tiles'
        // Only the x tiling scales with size; y and the offsets pass through unchanged. Accessing
        // .material gives this renderer its own material instance.
        material.material.SetVector(attrName, 
            new Vector4(tileMetrick * uvTransform.x, uvTransform.y, uvTransform.z, uvTransform.w));
	}
}
