/*
 * Controls the PVE menu window. It subscribes to the view's mission and back-button events while
 * the window shows, drops them after it hides, and passes them on through its own OnMissionClicked
 * and OnBackClicked actions. The view is cast from View on first use, so SetupMissionsDataSource
 * can run before the window is first shown.
 */
using Shared.CommonData;
using System;
using UISystem;
using UnityEngine;
using I2.Loc;

public class GUIPVEMenuController : BaseWindowController {
    /// <summary>
    /// The default no-op lambdas let these actions be invoked even when nothing has subscribed.
    /// </summary>
    public Action<IMissionInfo> OnMissionClicked = (a) => { };
    public Action OnBackClicked = () => { };
    private PVEMenuView _localView;

    public GUIPVEMenuController() : base(null, Constants.WindowType.PVEMenu) {

    }


    public override void OnWindowWillShow() {
        if (_localView == null) {
            _localView = View as PVEMenuView;
        }

        // Each show adds the handlers and OnWindowDidHide removes them, so a show without a
        // matching hide would subscribe them twice.
        _localView.OnMissionClicked += HandleMissionClick;
        _localView.BackButton.Command.Clicked += HandleBackButtonClick;
    }

    public override void OnWindowDidHide() {
        _localView.OnMissionClicked -= HandleMissionClick;
        _localView.BackButton.Command.Clicked -= HandleBackButtonClick;
    }

    public void SetupMissionsDataSource(IScrollViewDataSource dataSource) {
        if (_localView == null) {
            _localView = View as PVEMenuView;
        }
        _localView.SetupDataSource(dataSource);
    }

    /// <summary>
    /// This needs _localView to be set already, either by an earlier show or by
    /// SetupMissionsDataSource.
    /// </summary>
    public void ReloadMissions() {
        _localView.ReloadMissions();
    }


    private void HandleBackButtonClick(View button) {
        OnBackClicked();
    }

    private void HandleMissionClick(PVEMissionView info) {
        OnMissionClicked(info.MissionInfo);
    }
}
