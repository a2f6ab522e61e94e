/*
 * What the item mall screen is opened with: the section to show first (ItemMallSectionType, in
 * ItemMallHeroSlotInfo.cs).
 */
namespace Client.UI
{
    public class ItemMallContext : MainMenuScreenContext
    {
        public ItemMallSectionType targetSection;
    }
}
