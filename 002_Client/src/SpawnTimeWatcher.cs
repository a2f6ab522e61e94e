/*
 * Measures the time to load, instantiate and activate each listed Resources prefab, repeated over
 * 15 rounds.
 */
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class SpawnTimeWatcher : MonoBehaviour
{
    public string[] Prefabs;

    void Start()
    {
        StartCoroutine(TestObjects());
    }

    /// <summary>
    /// Each measurement is followed by unloading the object's textures, shaders and materials,
    /// destroying it, collecting garbage and unloading unused assets, then waiting two frames. This
    /// keeps each load from reusing assets cached by the previous one. Results are logged after
    /// each round, and each round overwrites the times from the one before.
    /// </summary>
    private IEnumerator TestObjects()
    {
        yield return null;
        var time = new double[Prefabs.Length];
        var timer = new Stopwatch();
        for (int k = 0; k < 15; k++)
        {
            for (int i = 0; i < Prefabs.Length; i++)
            {
                // The Stopwatch is started, read, stopped and reset around each single spawn, so
                // each entry covers only Resources.Load, Instantiate and SetActive.
                timer.Start();
                var res = Resources.Load(Prefabs[i]);
                var obj = (GameObject)Instantiate(res);
                obj.SetActive(true);
                time[i] = timer.Elapsed.TotalSeconds;
                timer.Stop();
                timer.Reset();
                var renderers = obj.GetComponentsInChildren<Renderer>(true);
                foreach (var renderer in renderers)
                {
                    var textures = new System.Collections.Generic.List<Texture>();
                    var shader = renderer.sharedMaterial.shader;
                    
                    Resources.UnloadAsset(renderer.sharedMaterial.mainTexture);
                    Resources.UnloadAsset(shader);
                    Resources.UnloadAsset(renderer.sharedMaterial);
                }
                DestroyImmediate(obj);
                System.GC.Collect();
                obj = null;
                Resources.UnloadUnusedAssets();
                yield return null;
                yield return null;
            }
            for (int i = 0; i < Prefabs.Length; i++)
            {
                Debug.LogFormat("<b> SPAWN TIME FOR OBJECT {0} is {1:#0.000} seconds </b>", Prefabs[i], time[i]);
            }
        }
    }
}
