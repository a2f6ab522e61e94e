using UnityEngine;

public class FXAutoDestroy : MonoBehaviour 
{
    public float lifetime = 1;

    void HideMe()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Cancel before scheduling so a re-enabled effect gets one hide exactly lifetime seconds after
    /// enabling.
    /// </summary>
    private void OnEnable()
    {
        //since there could be more than one invoke in Awake, and also MonoBehaviour instances can be reenabled
        //it is much safer to always call Cancel and then startup the invoke
        CancelInvoke();
        // The method is named by string, so renaming HideMe silently breaks the hide.
        Invoke("HideMe", lifetime);
    }
}
