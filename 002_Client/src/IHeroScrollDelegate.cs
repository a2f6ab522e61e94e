/*
 * Returns a LobbyCellState for a cell index, plus a notification when cell states are updated.
 */
using Client;

public interface IHeroScrollDelegate
{
    LobbyCellState UpdateStateForCellAtIndex(int index, LobbyCellState currentState);
    void CellStatesUpdated();
}
