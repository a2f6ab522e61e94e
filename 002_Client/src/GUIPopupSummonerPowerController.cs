/*
 * Window controller that fills the summoner power popup view and relays the chosen power id. While
 * the window is shown, the view's selection callback points at this controller. Its handler raises
 * OnSelectSummonerPower and then hides the window. On hide, the view callback is reset to a no-op.
 */
using System;
using Client.UI;
using UISystem;

public class GUIPopupSummonerPowerController : BaseWindowController {
    #region Member
    private GUIPopupSummonerPowerView _localView;
    #endregion

    #region Delegate
    public Action<short> OnSelectSummonerPower = delegate(short a) {};
    #endregion

    #region Constructor
    public GUIPopupSummonerPowerController(UIData data,Constants.WindowType type) : base(data,type) {}
    #endregion

    #region Properties
    /// <summary>
    /// The cast result is cached once it succeeds; if View is not a GUIPopupSummonerPowerView it
    /// stays null and the calls through it fail.
    /// </summary>
    private GUIPopupSummonerPowerView localView {
        get {
            if (_localView == null) { _localView = (View as GUIPopupSummonerPowerView);}
            return _localView;
        }
    }
    #endregion

    #region Override
    public override void OnWindowWillShow() {
        // init
        localView.OnSelectSummonerPower = HandleSelectSummonerPower;

        base.OnWindowWillShow();
    }

    /// <summary>
    /// Reset to a no-op so a later select click on the view no longer reaches this controller.
    /// </summary>
    public override void OnWindowWillHide() {
        // reset
        localView.OnSelectSummonerPower = delegate(short a) {};

        base.OnWindowWillHide();
    }
    #endregion

    #region Setup
    /// <summary>
    /// Setup power
    /// </summary>
    /// <param name="powers">Powers</param>
    /// <param name="selectedSummonerPowerID">Selected power id</param>
    public void UpdateSummonerPowers(SummonerPowerInfo[] powers, short selectedSummonerPowerID = -1) {
        // The view stamps its default sprite onto each entry of powers in place before handing
        // them to the grid; the id is then passed on for selection.
        localView.UpdateSummonerPowersInfo(powers);
        localView.SelectPower(selectedSummonerPowerID);
    }
    #endregion

    #region Event
    /// <summary>
    /// Handle selection
    /// </summary>
    /// <param name="summonerPowerID">Selected power id</param>
    private void HandleSelectSummonerPower(short summonerPowerID) {
        // Listeners run before HideWindow is called.
        OnSelectSummonerPower(summonerPowerID);
        HideWindow();
    }
    #endregion
}
