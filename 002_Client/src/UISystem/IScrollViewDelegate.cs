/*
 * Receives scroll view notice before a cell draws or hides, and on table reload.
 */
namespace UISystem
{
    public interface IScrollViewDelegate
    {
        void CellWillDraw(UIScrollViewCell cell);

        void CellWillHide(UIScrollViewCell cell);

        void TableReloaded();
    }
}
