using UnityEngine;

/// <summary>
/// The Update body only returns early when no LineRenderer is set.
/// </summary>
public class LineRenderLightning : MonoBehaviour
{
    [SerializeField()]
    public LineRenderer line;

    void Start()
    {

    }


    void Update()
    {
        // If our LineRenderer is null, we exit this Update() call early. 
        if (line == null)
        {
            return;
        }
    }
}
