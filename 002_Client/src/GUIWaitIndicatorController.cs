/*
 * The wait indicator: the spinner window shown while a request waits for the server (see
 * Network.ResponseWaiter), with a line of text. The text may be changed before or while the window
 * shows. Its view is the prefab of its window type (BaseWindowController.GetPathToView).
 */
using UISystem;

public class GUIWaitIndicatorController : BaseWindowController
{
    #region Member
    private GUIWaitIndicatorView _localView;
    private string _text = string.Empty;
    #endregion

    #region Constructor
    public GUIWaitIndicatorController(Constants.WindowType type) : base(null, type) {}
    #endregion

    #region Properties
    private GUIWaitIndicatorView localView {
        get {
            if (_localView == null) { _localView = View as GUIWaitIndicatorView; }
            return _localView;
        }
    }
    #endregion

    #region Public methods
    public void ChangeText(string text)
    {
        _text = text ?? string.Empty;
        if (IsActive() && localView != null)
        {
            localView.SetText(_text);
        }
    }

    public override void OnWindowWillShow()
    {
        base.OnWindowWillShow();
        if (localView != null)
        {
            localView.SetText(_text);
        }
    }
    #endregion
}
