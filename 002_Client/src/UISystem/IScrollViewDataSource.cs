using UnityEngine;

namespace UISystem
{
    public interface IScrollViewDataSource
    {
        int GetCellsCount();
        void UpdateCellAtIndex(UIScrollViewCell cell, int index);
        string GetCellTypeKeyForIndex(int index);

        /// <summary>
        /// Returning null (the default) leaves the cell at its default size.
        /// </summary>
        Vector2? GetCellSizeForIndex(UIScrollViewCell cell, int index, Vector2 parentSize) { return null; }
    }
}
