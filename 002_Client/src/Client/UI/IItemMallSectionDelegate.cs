/*
 * Shared base for the item mall section delegates. It gives section layouts by type, limited
 * products by long Id, and an item's level color and icon path.
 */
using Shared.Meta.ItemMall;

namespace Client.UI
{
    public interface IItemMallSectionDelegate
    {
        LayoutScreen GetSectionLayout(LayoutScreenType type);
        LimitedProduct GetLimitedProduct(long productId);
        Shared.Color32 GetItemLevelColor(short itemID);
        string GetItemIconPath(short itemID);
    }
}
