/*
 * Connects the in-battle item shop view to the code that drives it. The view reports clicks,
 * selections and filter changes through events, and it is filled through the Show, Fill and Set
 * calls. ShowTree and ShowBuyInfo each return a small handle that keeps an item Id, so the caller
 * can flip the preorder or can-buy flag afterwards. The item list is a scroll view that is bound
 * to an outside delegate and data source.
 */
using System;
using System.Collections.Generic;
using UISystem;
using UnityEngine;
using UnityEngine.UI;
using Client.UI.PRITANOR.Buttons;


namespace Client.UI.Battle.BattleItems
{
  
    /// <summary>
    /// Handle returned by ShowTree. Id names the item it reflects, and SetPreordered changes its
    /// preorder mark.
    /// </summary>
    public interface IBattleItemPreorderedState
    {
        short Id { get; }
        void SetPreordered(bool state);
    }

    /// <summary>
    /// Handle returned by ShowBuyInfo. Id names the item it reflects, and SetCanBuy changes whether
    /// buying is shown as possible.
    /// </summary>
    public interface IBattleItemBuyState
    {
        short Id { get; }
        void SetCanBuy(bool state);
    }


    public interface IBattleItemsShopView
    {
        event Action CloseButtonClicked;
        event Action BuyButtonClicked;
        event Action SellButtonClicked;
        event Action PreorderButtonClicked;
        event Action CancelPreorderButtonClicked;


        event Action<BattleItemCell> ActiveItemSelected;
        event Action<short> BuildsIntoSelected;
        event Action<int> SelectedFilterChanged;


        IEnumerable<BattleItemCell> TreeBattleItemCells { get; } // нижеподлежащие ивенты
        BattleItemCell TreeRootBattleItemCell { get; }

        IEnumerable<BattleItemCell> BuildsIntoCells { get; }

        void Refresh(); // добавлен до тех пор пока нижнияя панелька не станет отдельным виджетом.
        /// <summary>
        /// Binds the item list to the given delegate and data source. The other Scroll methods and
        /// GetScrollCellAt act on that list.
        /// </summary>
        void ScrollSetup(IScrollViewDelegate listener, IScrollViewDataSource dataSource);
        void ScrollReset();
        BattleItemCell GetScrollCellAt(int index);
        void ScrollToIndex(int index);
        void TabSelect(int index);

        void SetGold(string value);

        /// <summary>
        /// The preordered argument sets the first state, and the returned handle lets the caller
        /// change it later.
        /// </summary>
        IBattleItemPreorderedState ShowTree(BattleItemsTree roo, bool preordered);

        void ShowBuildsInto(BattleItemBuildsIntoData data);

        /// <summary>
        /// canBuy sets the first state, and the returned handle lets the caller change it later.
        /// </summary>
        IBattleItemBuyState ShowBuyInfo(BattleItemInfoViewData data, bool canBuy);
        void ShowSellInfo(BattleItemInfoViewData data);
        void ShowEmptyInfo();

        void FillActive(int index, short id, Sprite iconSprite);

        RectTransform FirstFinalItemHighlighter { get; }
        RectTransform SecondBaseItemHighlighter { get; }

        RectTransform BuyButtonHighlighter { get; }
        RectTransform CloseButtonHighlighter { get; }

        PRITANORButton CloseButton { get; }
        PRITANORButton BuyButton { get; }

        void SetShopInteractable(bool interactable);
    }

}
