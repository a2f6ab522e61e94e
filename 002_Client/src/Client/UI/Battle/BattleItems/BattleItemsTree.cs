/*
 * The tree of items a battle item is made from, as the shop view shows it (IBattleItemsShopView.ShowTree);
 * nothing reads one, so it has no members.
 */
namespace Client.UI.Battle.BattleItems
{
    public class BattleItemsTree
    {
    }
}
