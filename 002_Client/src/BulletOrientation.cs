/*
 * Rolls the object about its own forward axis so its up vector faces the camera as closely as
 * possible, leaving the direction of travel unchanged.
 */
using UnityEngine;

/// <summary>
/// Поворачивает пулю параллельно экрану и
/// немного к камере
/// </summary>
public class BulletOrientation : CameraDependentComponent 
{
  protected override void Refresh () 
  {
    if (mCamera == null)
    {      
      return;
    }
    Vector3 p = transform.position;
    Quaternion q = transform.rotation;

    Vector3 d = mCamera.Position - p;
    Vector3 f = q * Vector3.forward;
    Vector3 r = Vector3.Cross(d, f);
    // d becomes the camera direction with its forward component removed.
    d = Vector3.Cross(f, r);
    d.Normalize();
    r.Normalize();
    transform.rotation = Quaternion.LookRotation(f, d);
	}	
}
