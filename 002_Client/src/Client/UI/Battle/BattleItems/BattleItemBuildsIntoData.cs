/*
 * The items a battle item builds into, as the shop view shows them (IBattleItemsShopView.ShowBuildsInto); no file of the first commit
 * holds it and nothing reads one yet, so it has no members.
 */
namespace Client.UI.Battle.BattleItems
{
    public class BattleItemBuildsIntoData
    {
    }
}
