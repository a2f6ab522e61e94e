/*
 * The tree of items a battle item is made from, as the shop view shows it (IBattleItemsShopView.ShowTree); no file of the first commit
 * holds it and nothing reads one yet, so it has no members.
 */
namespace Client.UI.Battle.BattleItems
{
    public class BattleItemsTree
    {
    }
}
