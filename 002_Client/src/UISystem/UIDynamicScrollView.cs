/*
 * A scroll view of cells made from templates: its children with a UIScrollViewCell are the
 * templates (hidden), one per type key. ReloadData asks the data source for the count, and for
 * each index the type key, copies that template under the scroll, lets the delegate know it will
 * draw and has the data source fill it; the cells of the previous load are told to hide and
 * dropped. Nothing is drawn here, so every cell is made (ScrollToIndex only remembers the index).
 */
using System.Collections.Generic;
using UnityEngine;

namespace UISystem
{
    public class UIDynamicScrollView : View
    {
        private IScrollViewDelegate _delegate;
        private IScrollViewDataSource _dataSource;
        private readonly Dictionary<string, UIScrollViewCell> _templates = new Dictionary<string, UIScrollViewCell>();
        private readonly List<UIScrollViewCell> _cells = new List<UIScrollViewCell>();

        public int ScrolledIndex { get; private set; }

        public void Setup(IScrollViewDelegate scrollDelegate, IScrollViewDataSource dataSource)
        {
            _delegate = scrollDelegate;
            _dataSource = dataSource;
            if (_templates.Count == 0)
            {
                foreach (UIScrollViewCell template in GetComponentsInChildren<UIScrollViewCell>(true))
                {
                    _templates[template.TypeKey ?? string.Empty] = template;
                    template.gameObject.SetActive(false);
                }
            }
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
                UIScrollViewCell template;
                if (!_templates.TryGetValue(_dataSource.GetCellTypeKeyForIndex(i) ?? string.Empty, out template))
                {
                    Log.e("{0}: no cell for the type {1}", name, _dataSource.GetCellTypeKeyForIndex(i));
                    continue;
                }
                UIScrollViewCell cell = Object.Instantiate(template, transform);
                cell.name = template.name + i;
                cell.Index = i;
                cell.gameObject.SetActive(true);
                _cells.Add(cell);
                if (_delegate != null)
                {
                    _delegate.CellWillDraw(cell);
                }
                _dataSource.UpdateCellAtIndex(cell, i);
            }
            if (_delegate != null)
            {
                _delegate.TableReloaded();
            }
        }

        public void Reset()
        {
            ScrolledIndex = 0;
            ReloadData();
        }

        public void Clear()
        {
            foreach (UIScrollViewCell cell in _cells)
            {
                if (_delegate != null)
                {
                    _delegate.CellWillHide(cell);
                }
                Object.Destroy(cell.gameObject);
            }
            _cells.Clear();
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
            return index >= 0 && index < _cells.Count ? _cells[index] : null;
        }
    }
}
