/*
 * When enabled, passes the world x-scale to the material's _Radius and sets the local x and z
 * scale to its inverse.
 */
using UnityEngine;

public class TargetScale : MonoBehaviour {
	public Renderer rend;
	void OnEnable () {
		rend = GetComponent<Renderer>();
		float scale = transform.lossyScale.x;
		rend.material.SetFloat("_Radius", scale);
		transform.localScale = new Vector3(1f / scale, 1, 1f / scale);
	}	
}
