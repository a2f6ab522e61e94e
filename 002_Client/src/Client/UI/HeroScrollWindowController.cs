/*
 * A window listing heroes in a LobbyHeroScrollView, one LobbyCell per HeroLobbyInfo; the cells keep
 * the state they have.
 */
using UISystem;

namespace Client.UI
{
    public abstract class HeroScrollWindowController : ScrollListWindowController<HeroLobbyInfo>, IHeroScrollDelegate
    {
        protected HeroScrollWindowController(UISystem.Constants.WindowType type)
            : base(type, "hero")
        {
        }

        public override void UpdateCellAtIndex(UIScrollViewCell cell, int index)
        {
            ((LobbyCell)cell).Setup(_items[index]);
        }

        #region IHeroScrollDelegate

        public LobbyCellState UpdateStateForCellAtIndex(int index, LobbyCellState currentState)
        {
            return currentState;
        }

        public void CellStatesUpdated()
        {
        }

        #endregion
    }
}
