/*
 * A message over the screen (the popup: GUIPopupController's view): its title and text, and either
 * one button (CreateAlert) or a yes and a no button (CreateDialogPopup). A button closes it, then
 * runs its callback. The warning and success layouts colour the title.
 */
using System;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    /// <summary>
    /// Instances come only from CreateAlert and CreateDialogPopup, because the constructor is
    /// private; both open the same message popup window type.
    /// </summary>
    public class GUIMessageAlertController : GUIPopupController
    {
        private static readonly Color WARNING_TITLE_COLOR = new Color(1f, 0.45f, 0.2f, 1f);
        private static readonly Color SUCCESS_TITLE_COLOR = new Color(0.4f, 0.9f, 0.3f, 1f);

        private readonly string mTitle;
        private readonly string mMessage;
        private readonly string mAcceptText;
        private readonly string mCancelText;
        private readonly Action mAcceptCallback;
        private readonly Action mCancelCallback;
        /// <summary>
        /// Null keeps the view's own title colour. The colour is applied only inside ShowWindow, so
        /// SwitchToWarningLayout or SwitchToSuccessLayout must be called before the popup is shown
        /// to take effect on that showing.
        /// </summary>
        private Color? mTitleColor;

        private GUIMessageAlertController(string title, string message, string acceptText, Action acceptCallback, string cancelText, Action cancelCallback)
            : base(null, UISystem.Constants.WindowType.MessageAlertPopup)
        {
            mTitle = title;
            mMessage = message;
            mAcceptText = acceptText;
            mAcceptCallback = acceptCallback;
            mCancelText = cancelText;
            mCancelCallback = cancelCallback;
        }

        public static GUIMessageAlertController CreateAlert(string title, string message, string buttonText, Action callback)
        {
            // A null cancel text is what makes this a one-button alert: ShowWindow sets up the
            // cancel button only when this text is non-null.
            return new GUIMessageAlertController(title, message, buttonText, callback, null, null);
        }

        public static GUIMessageAlertController CreateDialogPopup(string title, string message, string yesText, string noText, Action yesCallback, Action noCallback)
        {
            return new GUIMessageAlertController(title, message, yesText, yesCallback, noText, noCallback);
        }

        public void SwitchToWarningLayout()
        {
            mTitleColor = WARNING_TITLE_COLOR;
        }

        public void SwitchToSuccessLayout()
        {
            mTitleColor = SUCCESS_TITLE_COLOR;
        }

        public override void ShowWindow(int priority)
        {
            base.ShowWindow(priority);
            // Content is filled in on every showing, after the base call.
            Setup(mTitle, mMessage);
            if (mTitleColor.HasValue)
                SetTitleHighlightColor(mTitleColor.Value);
            // The accept button is always wired, even when its callback is null; Close then only
            // hides the popup.
            SetupAcceptButton(mAcceptText, () => Close(mAcceptCallback));
            // Only null skips the cancel button; an empty string still gets one.
            if (mCancelText != null)
                SetupCancelButton(mCancelText, () => Close(mCancelCallback));
        }

        private void Close(Action callback)
        {
            // The popup is hidden before the callback runs, so the callback runs with this popup
            // already gone.
            WindowsPool.Instance.HideWindow(this);
            if (callback != null)
                callback();
        }
    }
}
