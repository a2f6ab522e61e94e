/*
 * A window whose scroll view lists one kind of cell, one per item of a list: the scroll's data
 * source and delegate. The window fills a cell from its item (UpdateCellAtIndex) and may wire a cell
 * before it is drawn (CellWillDraw).
 */
using System.Collections.Generic;
using UISystem;
using UnityEngine;

namespace Client.UI
{
    public abstract class ScrollListWindowController<T> : BaseWindowController, IScrollViewDataSource, IScrollViewDelegate
    {
        private readonly string _cellKey;
        protected readonly List<T> _items = new List<T>();

        protected ScrollListWindowController(UISystem.Constants.WindowType type, string cellKey)
            : base(null, type)
        {
            _cellKey = cellKey;
        }

        #region IScrollViewDataSource

        public int GetCellsCount()
        {
            return _items.Count;
        }

        public abstract void UpdateCellAtIndex(UIScrollViewCell cell, int index);

        public string GetCellTypeKeyForIndex(int index)
        {
            return _cellKey;
        }

        public Vector2? GetCellSizeForIndex(UIScrollViewCell cell, int index, Vector2 parentSize)
        {
            return null;
        }

        #endregion

        #region IScrollViewDelegate

        public virtual void CellWillDraw(UIScrollViewCell cell)
        {
        }

        public void CellWillHide(UIScrollViewCell cell)
        {
        }

        public void TableReloaded()
        {
        }

        #endregion
    }
}
