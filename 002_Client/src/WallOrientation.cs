using Client.Core;
using UnityEngine;

/// <summary>
/// Use to update orientation of the wall dynamically at runtime.
/// </summary>
public class WallOrientation : CameraDependentComponent
{
    //on tilting camera the wall got distorted, this is the reason for existence of this class
    protected override void Refresh()
    {
        if (mCamera == null)
        {
            return;
        }
        Vector3 forward = mCamera.transform.forward - transform.right; //pseudo 'up' of 'plane' of the wall
        Vector3 right = transform.right; //will keep this untouched

        // Crossing with the unchanged right gives an up perpendicular to the wall's own axis, so
        // the wall tilts only around right.
        Vector3 up = Vector3.Cross(forward, right); //extract needed 'up' for the matrix
        // Recomputed so forward, up and right are mutually orthogonal before LookRotation.
        forward = Vector3.Cross(right, up);//updat 'forward' value

        forward.Normalize();
        up.Normalize();

        transform.rotation = Quaternion.LookRotation(forward, up);//apply resulting values
    }
}
