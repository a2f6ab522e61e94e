/*
 * Battle HUD part that opens the item shop and offers exactly two quick-buy items. It raises
 * events for the shop button and for a picked item Id, and it takes gold updates and visible,
 * highlight and interactable switches.
 */
using System;

namespace Client.UI.Battle.BattleItems
{
    public interface IBattleItemsView
    {
        event Action OpenShopButtonClicked;
        event Action<short> QuickBuyItemSelected;
        void ShowQuickBuyItems(BattleItemQuickBuyViewData first, BattleItemQuickBuyViewData second);

        void HideQuickBuyItems();

        void SetQuickBuyVisible(bool value);
        void SetQuickBuyHightlight(bool value);
        void SetQuickBuyInteractable(bool value);

        void SetShopButtonVisible(bool value);
        void SetShopButtonHightlight(bool value);
        void SetShopButtonInteractable(bool value);

        void UpdateHeroGold(int value);

        void EnableProgressControlls(bool value);
    }
}
