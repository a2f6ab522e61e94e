/*
 * Base component whose virtual hooks receive named hide and show events with a time offset.
 */
using UnityEngine;

public class AnimationEventListenerComponent : MonoBehaviour
{
    #region Methods

    public virtual void HideEvent(string name, float beforeEventOfset) { }

    public virtual void ShowEvent(string name, float afterEventOfset) { }

    #endregion
}
