/*
 * Progress bar extended with animation effect views that can be registered and removed, and a
 * settable extension object.
 */
using Client.UI;
using UnityEngine;


namespace UISystem
{
    public interface IExtendedProgressBar : IProgressBar
    {
        void RegisterAnimationFX(EffectView fx);
        void UnregisterAnimationFX(EffectView fx);
        void SetExtention(UIProgressBarExtention ext);
    }
}
