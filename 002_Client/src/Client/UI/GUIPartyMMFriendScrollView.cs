using System;
using UnityEngine;
using UISystem;

namespace Client.UI {
	public class GUIPartyMMFriendScrollView : UIDynamicScrollView {
		#region Member
		/// <summary>
		/// Is the player host?
		/// </summary>
		private bool _isPlayerHost;

		/// <summary>
		/// Cell callback
		/// </summary>
		private Action<long> _cellCallback;
		#endregion

		#region Setup
		/// <summary>
		/// Is the player host?
		/// </summary>
		public bool IsPlayerHost {
			get { return _isPlayerHost; }
			set {
				_isPlayerHost = value;

				// update all cells
				for (int i = 0; i < _cellList.Count; i++) {
					((GUIPartyMMFriendCell)_cellList[i]).IsPlayerHost = _isPlayerHost;
				}
			}
		}

		/// <summary>
		/// Setup scroll view
		/// </summary>
		/// <param name="scrollViewDelegate">Delegate</param>
		/// <param name="scrollViewDataSource">Data source</param>
		/// <param name="cellCallback">Cell callback</param>
		public void Setup(IScrollViewDelegate scrollViewDelegate, IScrollViewDataSource scrollViewDataSource, Action<long> cellCallback) {
			_cellCallback = cellCallback;
			base.Setup(scrollViewDelegate, scrollViewDataSource);
		}
		#endregion

		#region Override
		protected override void OnCellWillShow(UIScrollViewCell cell) {
			base.OnCellWillShow(cell);

			GUIPartyMMFriendCell partyMMFriendCell = cell as GUIPartyMMFriendCell;
			partyMMFriendCell.OnButtonInviteClicked = _cellCallback;
			partyMMFriendCell.IsPlayerHost = IsPlayerHost;
		}
		#endregion
	}
}
