/*
 * Lists PVE missions in a dynamic scroll view and acts as that scroll view's delegate. Each cell's
 * button is wired to HandleMissionClick when the cell draws and unwired when it hides. Clicks are
 * then raised as OnMissionClicked with the clicked cell. Hiding the view clears and hides the
 * scroll before the base hide runs.
 */
using System;
using UnityEngine;
using UISystem;

public class PVEMenuView : View, IScrollViewDelegate {
	public Action<PVEMissionView> OnMissionClicked = (a) => { };

    [SerializeField]
    private UIDynamicScrollView _missionsScroll;
    public UIButtonView BackButton;

	public override void Show (int priority) {
		base.Show (priority);
	}

	public override void Hide () {
        _missionsScroll.Clear();
        _missionsScroll.Hide();
        base.Hide ();
	}


    public void SetupDataSource(IScrollViewDataSource dataSource) {
        // The view passes itself as the delegate, so the scroll view's cell draw and hide
        // callbacks come back to this class.
        _missionsScroll.Setup(this, dataSource, null);
    }

    public void ReloadMissions() {
        _missionsScroll.Reset();
    }

    private void HandleMissionClick(View button) {
        // The click comes from the cell's button: its cell holds the mission.
        PVEMissionView info = button.GetComponentInParent<PVEMissionView>();
        OnMissionClicked(info);
    }

    void IScrollViewDelegate.CellWillDraw(UIScrollViewCell cell) {
        PVEMissionView missionView = cell as PVEMissionView;
        // The handler is removed before it is added, so a cell that is drawn again without being
        // hidden still gets only one subscription.
        missionView.missionButton.Command.Clicked -= HandleMissionClick;
        missionView.missionButton.Command.Clicked += HandleMissionClick;
    }

    void IScrollViewDelegate.CellWillHide(UIScrollViewCell cell) {
        PVEMissionView missionView = cell as PVEMissionView;
        missionView.missionButton.Command.Clicked -= HandleMissionClick;
    }

    void IScrollViewDelegate.TableReloaded() {
    }
}
