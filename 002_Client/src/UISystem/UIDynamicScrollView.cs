/*
 * A scroll view of cells (UIScrollViewCell) that a data source (IScrollViewDataSource) counts and
 * fills and a delegate (IScrollViewDelegate) hears of. A cell is a copy of the scroll's template
 * child named by the cell type key the data source gives for its index (an empty key: the first
 * template; the templates stay hidden); the copies are named key and index (slot0, slot1...).
 * Nothing is drawn here, so nothing scrolls: Reset shows the scroll and makes every cell again
 * (ScrollToIndex only remembers the index); Clear hides and drops them, as does hiding the scroll;
 * a row the handler adds at the end gets its cell (and the delegate hears the table reloaded). A
 * cell made can be filled again (UpdateCellAtIndex) or looked up by its index (GetCellForIndex).
 * Subclasses hear of each cell as it shows and hides (OnCellWillShow, OnCellWillHide).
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
            foreach (Transform child in transform)
            {
                UIScrollViewCell template = child.GetComponent<UIScrollViewCell>();
                if (template != null && !_cellList.Contains(template))
                {
                    child.gameObject.SetActive(false);
                }
            }
            if (handler != null)
            {
                handler.OnDataChanged += changed => ReloadData();
                handler.OnCellAdded += AddCell;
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
                MakeCell(i);
            }
            if (_delegate != null)
            {
                _delegate.TableReloaded();
            }
        }

        /// <summary>
        /// A row added at the end gets its cell; one added elsewhere makes the cells again.
        /// </summary>
        private void AddCell(int index)
        {
            if (_dataSource == null)
            {
                return;
            }
            if (index != _cellList.Count)
            {
                ReloadData();
                return;
            }
            MakeCell(index);
            if (_delegate != null)
            {
                _delegate.TableReloaded();
            }
        }

        private void MakeCell(int index)
        {
            string key = _dataSource.GetCellTypeKeyForIndex(index);
            UIScrollViewCell prototype = FindTemplate(key);
            if (prototype == null)
            {
                Log.e("{0}: no cell template {1}", name, key);
                return;
            }
            prototype.gameObject.SetActive(false);
            UIScrollViewCell cell = Instantiate(prototype, transform);
            cell.name = key + index;
            _cellList.Add(cell);
            _dataSource.UpdateCellAtIndex(cell, index);
            if (_delegate != null)
            {
                _delegate.CellWillDraw(cell);
            }
            OnCellWillShow(cell);
            cell.Show(transform.childCount - 1);
        }

        private UIScrollViewCell FindTemplate(string key)
        {
            if (!string.IsNullOrEmpty(key))
            {
                Transform template = transform.Find(key);
                return template != null ? template.GetComponent<UIScrollViewCell>() : null;
            }
            foreach (Transform child in transform)
            {
                UIScrollViewCell cell = child.GetComponent<UIScrollViewCell>();
                if (cell != null && !_cellList.Contains(cell))
                {
                    return cell;
                }
            }
            return null;
        }

        public void Clear()
        {
            foreach (UIScrollViewCell cell in _cellList)
            {
                if (_delegate != null)
                {
                    _delegate.CellWillHide(cell);
                }
                OnCellWillHide(cell);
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

        protected virtual void OnCellWillShow(UIScrollViewCell cell)
        {
        }

        protected virtual void OnCellWillHide(UIScrollViewCell cell)
        {
        }
    }
}
