/*
 * A section of the item mall's window (its resources, ...): a controller over a part of the
 * window's view, made with the window's view part (not a window of its own: the item mall's
 * window shows and hides it with itself).
 */
using UISystem;

namespace Client.UI
{
    public abstract class GUIItemMallSectionController : BaseWindowController
    {
        protected GUIItemMallSectionController(UISystem.Constants.WindowType type)
            : base(null, type)
        {
        }
    }
}
