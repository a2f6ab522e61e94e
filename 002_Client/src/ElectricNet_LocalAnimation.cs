/*
 * Each frame spins the object about its local Y axis and pulses its scale around the value
 * captured in Start.
 */
using UnityEngine;

/// <summary>
/// Для подготовленного префаба - делает вращение и скейл анимацию
/// </summary>
public class ElectricNet_LocalAnimation : MonoBehaviour 
{
  private Vector3 localScale;
  public float RotateSpeed = 100;
  public float ScaleSpeed = 10;
  public float ScaleXZAmpl = 0.3f;

	private void Update () 
  {
    transform.Rotate(0f, Time.deltaTime * RotateSpeed, 0f);
    Vector3 ls = localScale;

    // The Y scale swings between plus and minus its start value, passing through zero, while X and
    // Z oscillate at 0.4 times that frequency.
    ls.y *= Mathf.Sin(Time.fixedTime * ScaleSpeed);
    ls.x += Mathf.Sin(Time.fixedTime * ScaleSpeed * 0.4f) * ScaleXZAmpl;
    ls.z += Mathf.Sin(Time.fixedTime * ScaleSpeed * 0.4f) * ScaleXZAmpl;

    transform.localScale = ls;
  }

  private void Start()
  {
      localScale = transform.localScale;
  }
}
