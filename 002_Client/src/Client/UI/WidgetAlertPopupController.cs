/*
 * A small alert over the screen (an error, a warning, a success): the popup with its title, its
 * text, an OK button (its own text and handler when given) and, when a cancel text is given and
 * the close buttons are not hidden, a cancel button. Either button closes it; the close callback
 * runs when it closes.
 */
using System;
using UISystem;

namespace Client.UI
{
    public class WidgetAlertPopupController : GUIPopupController
    {
        private readonly string mTitle;
        private readonly string mMessage;
        private readonly string mOkButtonText;
        private readonly string mCancelButtonText;
        private readonly Action mOkHandler;
        private Action mCloseCallback;
        private bool mHideCloseButtons;

        private WidgetAlertPopupController(string title, string message, string okButtonText, string cancelButtonText, Action okHandler)
            : base(null, UISystem.Constants.WindowType.WidgetAlertPopup)
        {
            mTitle = title;
            mMessage = message;
            mOkButtonText = okButtonText;
            mCancelButtonText = cancelButtonText;
            mOkHandler = okHandler;
        }

        public static WidgetAlertPopupController CreateErrorAlert(string title, string message, string okButtonText = null, string cancelButtonText = null, Action okHandler = null)
        {
            return new WidgetAlertPopupController(title, message, okButtonText, cancelButtonText, okHandler);
        }

        public static WidgetAlertPopupController CreateWarningAlert(string title, string message, string okButtonText = null, string cancelButtonText = null, Action okHandler = null)
        {
            return new WidgetAlertPopupController(title, message, okButtonText, cancelButtonText, okHandler);
        }

        public static WidgetAlertPopupController CreateSuccessAlert(string title, string message, string okButtonText = null, Action okHandler = null)
        {
            return new WidgetAlertPopupController(title, message, okButtonText, null, okHandler);
        }

        public void SetCloseCallback(Action callback)
        {
            mCloseCallback = callback;
        }

        public void SetHideCloseButtons(bool hide)
        {
            mHideCloseButtons = hide;
        }

        public override void ShowWindow(int priority)
        {
            base.ShowWindow(priority);
            Setup(mTitle, mMessage);
            SetupAcceptButton(mOkButtonText ?? I2.Loc.ScriptLocalization.GetUseKeyIfEmpty("common/ok"), OnOk);
            if (!string.IsNullOrEmpty(mCancelButtonText) && !mHideCloseButtons)
                SetupCancelButton(mCancelButtonText, Close);
        }

        private void OnOk()
        {
            Close();
            if (mOkHandler != null)
                mOkHandler();
        }

        private void Close()
        {
            WindowsPool.Instance.HideWindow(this);
            if (mCloseCallback != null)
                mCloseCallback();
        }
    }
}
