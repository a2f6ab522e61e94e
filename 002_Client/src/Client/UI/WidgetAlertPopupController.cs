/*
 * A small alert over the screen (an error, a warning, a success): the popup with its title, its
 * text and one button that closes it; the close callback runs when it closes.
 */
using System;
using UISystem;

namespace Client.UI
{
    public class WidgetAlertPopupController : GUIPopupController
    {
        private readonly string mTitle;
        private readonly string mMessage;
        private Action mCloseCallback;

        private WidgetAlertPopupController(string title, string message)
            : base(null, UISystem.Constants.WindowType.WidgetAlertPopup)
        {
            mTitle = title;
            mMessage = message;
        }

        public static WidgetAlertPopupController CreateErrorAlert(string title, string message)
        {
            return new WidgetAlertPopupController(title, message);
        }

        public static WidgetAlertPopupController CreateWarningAlert(string title, string message)
        {
            return new WidgetAlertPopupController(title, message);
        }

        public static WidgetAlertPopupController CreateSuccessAlert(string title, string message)
        {
            return new WidgetAlertPopupController(title, message);
        }

        public void SetCloseCallback(Action callback)
        {
            mCloseCallback = callback;
        }

        public override void ShowWindow(int priority)
        {
            base.ShowWindow(priority);
            Setup(mTitle, mMessage);
            SetupAcceptButton(I2.Loc.ScriptLocalization.GetUseKeyIfEmpty("common/ok"), Close);
        }

        private void Close()
        {
            WindowsPool.Instance.HideWindow(this);
            if (mCloseCallback != null)
                mCloseCallback();
        }
    }
}
