/*
 * A cell of a scroll view (UIDynamicScrollView): a view the scroll copies from its template for
 * each index it shows. TypeKey is the cell type the data source names for an index
 * (IScrollViewDataSource.GetCellTypeKeyForIndex); Index the index it shows now.
 */
namespace UISystem
{
    public class UIScrollViewCell : View
    {
        public string TypeKey;

        public int Index { get; set; }
    }
}
