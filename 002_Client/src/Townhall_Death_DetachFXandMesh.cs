using UnityEngine;

/// <summary>
/// Description:
/// 
/// - Death is triggered by a Message in Clash Of Realm code (Unity Reserved Events)
/// - This script takes care of detaching FX and the mesh
///   which were inside the Death Prefab and are copied on placement
/// - It detaches them while still keeping their initial position/rotation
/// </summary>
public class Townhall_Death_DetachFXandMesh : MonoBehaviour {

    [SerializeField]
    public GameObject deathFX = null;

    /// <summary>
    /// Invoked by name through a Unity message, so it has no callers in code.
    /// </summary>
    void Death()
    {
        // Passing true keeps the effect's world position and rotation while it stops following the
        // dying object.
        deathFX.transform.SetParent(null, true);
    }
}
