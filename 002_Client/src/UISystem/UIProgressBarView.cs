/*
 * A progress bar: its fill image (_img, the progress as its fill amount), the buff image over it
 * (_buff), its title (the value or percent the extension writes, UIProgressBarExtention) and its
 * status text. Extention is made with the bar and drives it (maximum, current value, animation).
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UISystem
{
    public class UIProgressBarView : View, IExtendedProgressBar
    {
        [SerializeField]
        protected Image _img;
        [SerializeField]
        protected Image _buff;
        [SerializeField]
        protected TextMeshProUGUI _lblTitle;
        [SerializeField]
        protected TextMeshProUGUI _lblStatus;

        private UIProgressBarExtention _extention;
        private float _progress;

        public UIProgressBarExtention Extention
        {
            get
            {
                if (_extention == null)
                {
                    _extention = new UIProgressBarExtention();
                    _extention.ProgressBar = this;
                }
                return _extention;
            }
        }

        public float Progress
        {
            get { return _progress; }
            set
            {
                _progress = Mathf.Clamp01(value);
                SetProgress(_progress);
            }
        }

        public virtual void SetProgress(float progress)
        {
            _img.fillAmount = progress;
        }

        public virtual void SetBuffProgess(float progress)
        {
            _buff.fillAmount = progress;
        }

        public void SwitchProgressVisual(bool shouldShow)
        {
            _img.gameObject.SetActive(shouldShow);
        }

        public void SetProgressTitle(string title)
        {
            _lblTitle.text = title;
        }

        public void SetStatusTitle(string title)
        {
            _lblStatus.text = title;
        }

        public void Reset()
        {
            Progress = 0f;
            SetBuffProgess(0f);
        }

        public void RegisterAnimationFX(EffectView fx)
        {
            RegisterNewFX(fx);
        }

        public void UnregisterAnimationFX(EffectView fx)
        {
            UnregisterFX(fx);
        }

        public void SetExtention(UIProgressBarExtention ext)
        {
            _extention = ext;
        }
    }
}
