using System;
using UISystem;
using UnityEngine;

public class GUIPopupController : BaseWindowController
{
    #region Member
    // local view of the controller, for PopupView
    private GUIPopupView _localView;
    #endregion

    #region Constructor
    public GUIPopupController(UIData data,Constants.WindowType type) : base(data,type) {}
    #endregion

    #region Properties
    private GUIPopupView localView {
        get {
            if (_localView == null) { _localView = (View as GUIPopupView);}
            return _localView;
        }
    }
    #endregion

    #region Setup
    public void Setup(string title, string message, Sprite icon = null) {
        localView.Setup(title, message, icon);
    }

    /// <summary>
    /// Setup title highlight color
    /// </summary>
    /// <param name="c">The color</param>
    public void SetTitleHighlightColor(Color c) {
        localView.SetTitleHighlightColor(c);
    }

    /// <summary>
    /// Setup popup accept button
    /// </summary>
    /// <param name="acceptLabel">The button title</param>
    /// <param name="acceptCallback">The button callback</param>
    public void SetupAcceptButton(string acceptLabel = "", Action acceptCallback = null) {
        localView.SetupAcceptButton(acceptLabel, acceptCallback);
    }

    /// <summary>
    /// Setup popup discard button
    /// </summary>
    /// <param name="discardLabel">The button title</param>
    /// <param name="discardCallback">The button callback</param>
    public void SetupDiscardButton(string discardLabel = "", Action discardCallback = null) {
        localView.SetupDiscardButton(discardLabel, discardCallback);
    }

    /// <summary>
    /// Setup popup cancel button
    /// </summary>
    /// <param name="cancelLabel">The button title</param>
    /// <param name="cancelCallback">The button callback</param>
    public void SetupCancelButton(string cancelLabel = "", Action cancelCallback = null) {
        localView.SetupCancelButton(cancelLabel, cancelCallback);
    }

    /// <summary>
    /// Setup popup's buttons
    /// </summary>
    /// <param name="cancelLabel">The button title</param>
    /// <param name="cancelCallback">The button callback</param>
    /// <param name="discardLabel">The button title</param>
    /// <param name="discardCallback">The button callback</param>
    /// <param name="acceptLabel">The button title</param>
    /// <param name="acceptCallback">The button callback</param>
    public void SetupAction(string acceptLabel = "", Action acceptCallback = null, string cancelLabel = "", Action cancelCallback = null, string discardLabel = "", Action discardCallback = null){

        localView.SetupButtons(acceptLabel,acceptCallback,cancelLabel,cancelCallback,discardLabel,discardCallback);
    }

    /// <summary>
    /// Setup popup description
    /// </summary>
    /// <param name="message">The message</param>
    public void SetMessage(string message) {
        localView.Setup(null, message, null);
    }

    /// <summary>
    /// Change the button slot visibility
    /// </summary>
    /// <param name="show">To show or not</param>
    public void ChangeButtonSlotVisibility(bool show) {
        localView.ShowButtonSlot = show;
    }

    /// <summary>
    /// Change title position
    /// </summary>
    public void ChangeTitlePosition(bool isCompact) {
        localView.ChangeTitlePosition(isCompact);
    }

    #endregion

    #region FSM Log
    public override string GetPathToView()
    {
        return "Assets/_DATA/GUI/windows/Popup/GUI_BasePopup.prefab";
    }

    public override string ToString() {
        if (localView == null) {
            return base.ToString();
        }

        return localView.ToString();
    }
    #endregion
}
