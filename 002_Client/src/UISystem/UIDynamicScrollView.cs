/*
 * A scroll view of cells (UIScrollViewCell) that a data source (IScrollViewDataSource) counts and
 * fills and a delegate (IScrollViewDelegate) hears of. A cell is a copy of the scroll's template
 * child named by the cell type key the data source gives for its index (the templates stay
 * hidden); the copies are named key and index (slot0, slot1...). Nothing is drawn here, so nothing
 * scrolls: Reset shows the scroll and makes every cell again (ScrollToIndex only remembers the
 * index); Clear hides and drops them, as does hiding the scroll. A cell made can be filled again
 * (UpdateCellAtIndex) or looked up by its index (GetCellForIndex).
 */
using System.Collections.Generic;
using UnityEngine;

namespace UISystem
{
    public class UIDynamicScrollView : View
    {
        protected readonly List<UIScrollViewCell> _cellList = new List<UIScrollViewCell>();

        private IScrollViewDelegate _delegate;
        private IScrollViewDataSource _dataSource;

        /// <summary>
        /// The handler, when given, asks for the cells again when its data changes.
        /// </summary>
        public void Setup(IScrollViewDelegate scrollDelegate, IScrollViewDataSource dataSource, IScrollViewHandler handler = null)
        {
            _delegate = scrollDelegate;
            _dataSource = dataSource;
            if (handler != null)
            {
                handler.OnDataChanged += changed => ReloadData();
            }
        }

        /// <summary>
        /// The index last scrolled to (nothing scrolls here).
        /// </summary>
        public int ScrolledIndex { get; private set; }

        public void Reset()
        {
            ScrolledIndex = 0;
            Show(GetPriority());
            ReloadData();
        }

        public void ReloadData()
        {
            Clear();
            if (_dataSource == null)
            {
                return;
            }
            for (int i = 0, count = _dataSource.GetCellsCount(); i < count; i++)
            {
                string key = _dataSource.GetCellTypeKeyForIndex(i);
                Transform template = transform.Find(key);
                UIScrollViewCell prototype = template != null ? template.GetComponent<UIScrollViewCell>() : null;
                if (prototype == null)
                {
                    Log.e("{0}: no cell template {1}", name, key);
                    continue;
                }
                template.gameObject.SetActive(false);
                UIScrollViewCell cell = Instantiate(prototype, transform);
                cell.name = key + i;
                _cellList.Add(cell);
                _dataSource.UpdateCellAtIndex(cell, i);
                if (_delegate != null)
                {
                    _delegate.CellWillDraw(cell);
                }
                cell.Show(transform.childCount - 1);
            }
            if (_delegate != null)
            {
                _delegate.TableReloaded();
            }
        }

        public void Clear()
        {
            foreach (UIScrollViewCell cell in _cellList)
            {
                if (_delegate != null)
                {
                    _delegate.CellWillHide(cell);
                }
                cell.Hide();
                Destroy(cell.gameObject);
            }
            _cellList.Clear();
        }

        public override void Hide()
        {
            Clear();
            base.Hide();
        }

        public void ScrollToIndex(int index)
        {
            ScrolledIndex = index;
        }

        /// <summary>
        /// Has the data source fill the cell made for index again.
        /// </summary>
        public void UpdateCellAtIndex(int index)
        {
            UIScrollViewCell cell = GetCellForIndex(index);
            if (cell != null && _dataSource != null)
            {
                _dataSource.UpdateCellAtIndex(cell, index);
            }
        }

        public UIScrollViewCell GetCellForIndex(int index)
        {
            string name = _dataSource != null && index >= 0 ? _dataSource.GetCellTypeKeyForIndex(index) + index : null;
            return name != null ? _cellList.Find(cell => cell != null && cell.name == name) : null;
        }
    }
}
