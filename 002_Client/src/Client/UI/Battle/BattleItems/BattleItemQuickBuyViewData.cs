/*
 * What a quick-buy slot of the in-battle items view shows (IBattleItemsView.ShowQuickBuyItems); no file of the first commit
 * holds it and nothing reads one yet, so it has no members.
 */
namespace Client.UI.Battle.BattleItems
{
    public class BattleItemQuickBuyViewData
    {
    }
}
