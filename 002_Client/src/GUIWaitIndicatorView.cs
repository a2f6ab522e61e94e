/*
 * The view of the wait indicator (the spinner window, see GUIWaitIndicatorController): a line of
 * text under the spinner.
 */
using TMPro;
using UnityEngine;
using UISystem;

public class GUIWaitIndicatorView : View
{
    #region Member
    [SerializeField]
    private TextMeshProUGUI _lblMessage;
    #endregion

    #region Setup
    public void SetText(string text)
    {
        _lblMessage.text = text;
    }
    #endregion
}
