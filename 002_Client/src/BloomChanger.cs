using UnityEngine.SceneManagement;
using UnityEngine;
using Client.Core;

/// <summary>
/// Simple class used for climbing the hill animation. Taks intensity value
/// off on Bloom effect active on the scene.
/// </summary>
public class BloomChanger : MonoBehaviour
{        
    /// <summary>
    /// inspector exposed value for setting bloom intensity
    /// </summary>
    [SerializeField]
    public float bloomIntensity = 0;

    private Kino.Bloom bloom = null;

	// Use this for initialization
	void Start () {
        // Only the first enabled camera carrying a Bloom is used; cameras enabled later are not
        // seen.
        Camera[] cameras = GameObject.FindObjectsOfType<Camera>();
        foreach(var camera in cameras)
        {
            if (camera.enabled)
            {
                Kino.Bloom bloomTmp = camera.GetComponent<Kino.Bloom>();
                if (bloomTmp != null)
                {
                    bloom = bloomTmp;
                    break;
                }
            }
        }
	}
	
	// Update is called once per frame
	void Update () {

        // Without a Bloom on any enabled camera at startup this component does nothing.
        if (bloom == null)
            return;

        // Written every frame so an animated bloomIntensity drives the effect.
        bloom.intensity = bloomIntensity;
	}
}
