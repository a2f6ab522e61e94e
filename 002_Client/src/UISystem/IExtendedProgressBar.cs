using Client.UI;
using UnityEngine;
using Client.UI.Presenters;
using UniRx;


namespace UISystem
{
    public interface IExtendedProgressBar : IProgressBar
    {
        void RegisterAnimationFX(EffectView fx);
        void UnregisterAnimationFX(EffectView fx);
        void SetExtention(UIProgressBarExtension ext);
    }
}
