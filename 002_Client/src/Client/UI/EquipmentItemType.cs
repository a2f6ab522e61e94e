/*
 * Equipment item kinds: none, hero item or craft component.
 */
using Client.CoreLoop;

namespace Client.UI
{
    public enum EquipmentItemType
    {
        None,
        HeroItem,
        CraftComponent
    }
}
