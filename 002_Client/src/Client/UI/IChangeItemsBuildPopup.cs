/*
 * Popup for editing a hero's battle item build, split into two parts. The view raises events for
 * tabs, rename, reset, save, close and build slot clicks, and the delegate receives the save,
 * close and rename requests. Builds are addressed by a short hero Id and a short build Id.
 */
using System;

namespace Client.UI
{
    public interface IChangeItemsBuildPopupDelegate
    {
        /// <summary>
        /// buildItems holds the item Ids of the build, and it is passed together with the isReset
        /// flag.
        /// </summary>
        void OnSave(short heroId, short buildId, short[] buildItems, bool isReset);
        void OnDialogClose();
        /// <summary>
        /// Success is reported through the onRenameSuccess callback rather than a return value, so
        /// the delegate may answer after the call has returned.
        /// </summary>
        void OnRenameClicked(short heroId, short buildId, string name, Action<string> onRenameSuccess);
    }

    public interface IChangeItemsBuildPopupView
    {
        event Action<short> OnTabSelected;
        event Action OnRenameClicked;
        event Action OnResetClicked;
        event Action OnSaveClicked;
        event Action OnCloseClicked;
        event Action<Battle.BattleItems.BattleItemCell, short> OnCurrentBuildItemClicked;

        void SetupScroll(UISystem.IScrollViewDelegate del, UISystem.IScrollViewDataSource source);
        void ResetScroll();
        void ShowItemInfo(Battle.BattleItems.BattleItemInfoViewData infoData);
        void SetBuildName(string name);
        void SetCurrentBuildItems(ChangeItemsBuildPopupItemData[] data);
  
        Battle.BattleItems.BattleItemCell ScrollToItemByTableIndex(int index);
        void SelectTab(short tabIndex);
        void SelectBuildItemByIndex(short index);

        /// <summary>
        /// Replaces the item in one build slot with newId and its icon, passing exchanged along as
        /// given.
        /// </summary>
        void UpdateBuildItemAtIndex(short buildItemIndex, short newId, bool exchanged, string newIcon);
    }
}
