/*
 * Lobby hero list built on UIDynamicTable. It subscribes to clicks on each cell while the cell is
 * visible and forwards the tapped cell's hero data through HeroTapped. UpdateCellStates lets the
 * hero delegate recompute the state of every visible cell.
 */
using System;
using UISystem;
namespace Client.UI
{
	public class LobbyHeroScrollView : UIDynamicTable 
	{
		private IHeroScrollDelegate _heroScrollDelegate;
		public System.Action<HeroLobbyInfo> HeroTapped = (a) => {}; // to avoid unnecessary null-checks

		#region Public methods

		public void Setup(IScrollViewDelegate scrollDelegate, IScrollViewDataSource scrollDataSource, IHeroScrollDelegate heroScrollDelegate)
		{
			base.Setup(scrollDelegate, scrollDataSource);

			_heroScrollDelegate = heroScrollDelegate;
		}

		/// <summary>
		/// Ignores priority and only resets the table.
		/// </summary>
		public override void Show(int priority)
		{
			Reset();
		}

		/// <summary>
		/// For each visible cell it passes the cell's current state with its data index to the
		/// delegate and applies the returned state. CellStatesUpdated follows once, after all
		/// cells. For example, if _startIndex is 3, the second visible cell is index 4.
		/// </summary>
		public void UpdateCellStates()
		{
			var cellState = LobbyCellState.None;
			for (int i = 0; i < _cellList.Count; i++)
			{
				cellState = ((LobbyCell)_cellList[i]).GetState();
				cellState = _heroScrollDelegate.UpdateStateForCellAtIndex(_startIndex + i, cellState);
				((LobbyCell)_cellList[i]).SetState(cellState);
			}
			_heroScrollDelegate.CellStatesUpdated();
		}
		#endregion

		#region Internal methods

		/// <summary>
		/// Subscribing on show and unsubscribing on hide keeps a reused cell from holding duplicate
		/// handlers.
		/// </summary>
		protected override void OnCellWillShow(UIScrollViewCell cell)
		{
			base.OnCellWillShow(cell);
			((LobbyCell)cell).OnLobbyCellClick += OnHeroCellTapped;
		}

		protected override void OnCellWillHide(UIScrollViewCell cell)
		{
			((LobbyCell)cell).OnLobbyCellClick -= OnHeroCellTapped;
			base.OnCellWillHide(cell);
		}

		private void OnHeroCellTapped(LobbyCell cell)
		{
			HeroTapped(cell.CellData);
		}
		#endregion
	}
}
