/*
 * What the item mall screen is opened with: the section to show first.
 */
namespace Client.UI
{
    public enum ItemMallSectionType
    {
        Heroes,
        Skins,
        Packs,
        Consumables,
        Subscription,
    }

    public class ItemMallContext : MainMenuScreenContext
    {
        public ItemMallSectionType targetSection;
    }
}
