/*
 * What a quick-buy slot of the in-battle items view shows (IBattleItemsView.ShowQuickBuyItems);
 * nothing reads one, so it has no members.
 */
namespace Client.UI.Battle.BattleItems
{
    public class BattleItemQuickBuyViewData
    {
    }
}
