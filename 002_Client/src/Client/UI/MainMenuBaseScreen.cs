/*
 * A screen of the main menu, held by the main menu's screen holder (IScreenHolder) and reaching
 * the game through its context holder (IContextHolder). Its window (screenController) is made by
 * Init, shown on the normal layer by Show and hidden by Hide; Activate and Deactivate frame the
 * time it is the top screen (the control frame is switched to it: its tab chosen). A modal screen
 * opens over the screens open already; any other one replaces them. SetupParameters hands on the
 * context the screen was asked for with.
 */
using System;
using UISystem;

namespace Client.UI
{
    public abstract class MainMenuBaseScreen
    {
        protected readonly IScreenHolder _screenHolder;
        protected readonly IContextHolder _contextHolder;
        protected ScreenType _type;
        protected bool _isModal;

        protected MainMenuBaseScreen(IScreenHolder screenHolder, IContextHolder contextHolder)
        {
            _screenHolder = screenHolder;
            _contextHolder = contextHolder;
        }

        public ScreenType Type
        {
            get { return _type; }
        }

        public bool IsModal
        {
            get { return _isModal; }
        }

        public bool IsActive { get; private set; }

        /// <summary>
        /// The screen's window; null before Init and after Hide.
        /// </summary>
        public BaseWindowController ScreenController
        {
            get { return screenController; }
        }

        protected abstract BaseWindowController screenController { get; }

        public virtual void Init()
        {
        }

        public virtual void SetupParameters(MainMenuScreenContext context)
        {
        }

        public virtual void Show()
        {
            WindowsPool.Instance.ShowWindow(screenController, UISystem.Constants.WindowsLayer.Normal);
        }

        public virtual void Hide()
        {
            if (screenController != null && WindowsPool.Instance != null)
                WindowsPool.Instance.HideWindow(screenController);
        }

        public virtual void Activate()
        {
            IsActive = true;
            _contextHolder.ControlFrame.SwitchToScreen(_type);
        }

        public virtual void Deactivate()
        {
            IsActive = false;
        }

        protected void ShowErrorAlert(string title, string message, Action callback)
        {
            GUIMessageAlertController alert = GUIMessageAlertController.CreateAlert(title, message, I2.Loc.ScriptLocalization.Get("common/buttons/close_button_text"), callback);
            alert.SwitchToWarningLayout();
            WindowsPool.Instance.ShowWindow(alert, UISystem.Constants.WindowsLayer.Blocker);
        }
    }
}
