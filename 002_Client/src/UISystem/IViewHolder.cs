/*
 * A view holder reports its window layer and can be reset.
 */
using UISystem;

namespace UISystem
{
    public interface IViewHolder
    {
        Constants.WindowsLayer Layer { get; }
        void Reset();
    }
}
