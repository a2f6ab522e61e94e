/*
 * Feeds mission data to a dynamic scroll view and relays cell clicks. The scroll view asks for a
 * count and then fills each cell by index from the array set in SetMissionsMap. Cells get the
 * click handler when drawn and lose it when hidden, and a click reports the mission's uid through
 * OnButtonMissionClicked.
 */
using System;
using UISystem;
using Client;

namespace Client.UI {
    public class MissionScrollController : IScrollViewDataSource, IScrollViewDelegate {
        public Action<string> OnButtonMissionClicked = (a) => { };

        private UIDynamicScrollView _scrollView;
        private MissionInfoData[]   _missionMap;

        #region Ctor            

        public MissionScrollController(UIDynamicScrollView scrollView) {
            _scrollView = scrollView;
        }

        #endregion

        #region IScrollViewDelegate

        void IScrollViewDelegate.CellWillDraw(UIScrollViewCell cell) {
            MissionView mission = cell as MissionView;

            // Removing the handler first keeps a reused cell from getting it twice.
            mission.OnMissionClicked -= HandleMissionClick;
            mission.OnMissionClicked += HandleMissionClick;
        }

        void IScrollViewDelegate.CellWillHide(UIScrollViewCell cell) {
            MissionView mission = cell as MissionView;

            mission.OnMissionClicked -= HandleMissionClick;
        }

        void IScrollViewDelegate.TableReloaded() { }

        #endregion

        #region IScrollViewDataSource

        string IScrollViewDataSource.GetCellTypeKeyForIndex(int index) {
            // Every index uses the same cell type key, so the list holds only one kind of cell.
            var cellKey = "slot";
            return cellKey;
        }

        int IScrollViewDataSource.GetCellsCount() {
            // Needs SetMissionsMap to have been called first, because the array is read directly.
            return _missionMap.Length;
        }

        void IScrollViewDataSource.UpdateCellAtIndex(UIScrollViewCell cell, int index) {
            (cell as MissionView).SetupView(_missionMap[index]);
        }

        #endregion

        #region Public

        public void SetMissionsMap(MissionInfoData[] missions) {
            _missionMap = missions;
            // Reset comes after the array is stored, so the scroll view rebuilds its cells from
            // the new data.
            _scrollView.Reset();
        }

        #endregion

        #region Private

        private void HandleMissionClick(MissionView mission) {
            if (OnButtonMissionClicked != null) {
                OnButtonMissionClicked(mission.MissionUid);
            }
        }

        #endregion
    }
}
