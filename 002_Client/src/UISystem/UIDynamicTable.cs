/*
 * A table of cells (UIDynamicScrollView) that its owner fills when it shows: Reset makes every
 * cell again without showing the table (a subclass's Show calls it). _startIndex is the data
 * index of the first cell made; nothing scrolls here, so it is 0.
 */
namespace UISystem
{
    public class UIDynamicTable : UIDynamicScrollView
    {
        protected int _startIndex;

        public new void Reset()
        {
            ReloadData();
        }
    }
}
