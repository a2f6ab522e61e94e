/*
 * A screen's help: the popup with the help's title and text and a close button.
 */
using UISystem;

namespace Client.UI
{
    public class HelpInfoPopupController : GUIPopupController
    {
        private readonly string mTitle;
        private readonly string mText;

        public HelpInfoPopupController(string title, string text)
            : base(null, UISystem.Constants.WindowType.HelpInfoPopup)
        {
            mTitle = title;
            mText = text;
        }

        public override void ShowWindow(int priority)
        {
            base.ShowWindow(priority);
            Setup(mTitle, mText);
            SetupAcceptButton(I2.Loc.ScriptLocalization.Get("common/buttons/close_button_text"), () => WindowsPool.Instance.HideWindow(this));
        }
    }
}
