/*
 * The items a battle item builds into, as the shop view shows them (IBattleItemsShopView.ShowBuildsInto);
 * nothing reads one, so it has no members.
 */
namespace Client.UI.Battle.BattleItems
{
    public class BattleItemBuildsIntoData
    {
    }
}
