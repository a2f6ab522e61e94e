/*
 * Scroll view data source that also names a cell type key for each index.
 */
namespace UISystem
{
    public interface IDynamicScrollViewDataSource : IScrollViewDataSource
    {
        string GetCellTypeKeyForIndex(int index);
    }
}
