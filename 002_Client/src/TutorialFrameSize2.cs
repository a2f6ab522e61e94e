/*
 * Every frame, copies size, frameSkew and frameScale straight into the frame material, without the
 * 0.68/0.7 factors of TutorialFrameSize, and scales the filling object to match.
 */
using UnityEngine;

public class TutorialFrameSize2 : MonoBehaviour {
    [SerializeField]
    public GameObject fillingGameObject = null;
    [SerializeField]
    public Renderer frameMaterial = null;

    [SerializeField]
    public Vector2 size = new Vector2(1, 1);

    [SerializeField]
    public float frameScale = 1;

    [SerializeField]
    public float frameSkew = -0.03f;

    [SerializeField]
    public float fillingScaleCompensator = 2f;

    // Update is called once per frame
    void Update()
    {
        frameMaterial.material.SetVector("_Offset_Skew", new Vector4(size.x, size.y, frameSkew));
        frameMaterial.material.SetFloat("_Scale", frameScale);

        // Example: size (1, 1) with compensator 2 gives filling scale (2, 2, 1).
        fillingGameObject.transform.localScale = new Vector3(size.x * fillingScaleCompensator, size.y * fillingScaleCompensator, 1);
    }
}
