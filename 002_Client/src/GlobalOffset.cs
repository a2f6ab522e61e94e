using UnityEngine;


/// <summary>
/// Used to keep gui elements being positioned relatively to the parent, detached from it
/// and keeping their orientation
/// </summary>
public class GlobalOffset : MonoBehaviour
{

    [SerializeField]
    public Vector3 _globalOffset = new Vector3();


    /// <summary>
    /// LateUpdate called after all Update calls
    /// </summary>
    void LateUpdate()
    {
        if (gameObject.transform.parent != null)
        {
            // The offset is in world space, so parent rotation and scale never affect the marker's
            // placement.
            transform.position = gameObject.transform.parent.position + _globalOffset;
            // Identity rotation keeps the marker upright whatever the parent does.
            transform.rotation = Quaternion.identity;
        }
    }
}
