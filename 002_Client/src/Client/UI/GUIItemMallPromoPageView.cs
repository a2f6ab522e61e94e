/*
 * A page of the item mall's promo container (IItemMallPromoContainerDelegate); no file fills one
 * yet, so it adds nothing to the view.
 */
using UISystem;

namespace Client.UI
{
    public class GUIItemMallPromoPageView : View
    {
    }
}
