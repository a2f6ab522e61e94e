/*
 * Contracts for the battle items builds UI. The panel delegate extends the hero info panel
 * delegate and handles selecting, editing and copying builds, opening a profile, switching panels
 * and supplying descriptions. The provider returns a hero's builds and selected build id, fetches
 * top builds through a callback, and gives default build name tags.
 */
using Meta;
using Meta.BattleItems;
using Shared.CommonData;
using Shared.Meta.BattleItems;
using System;

namespace Client.UI
{
    public interface IBattleItemsPanelDelegate : IHeroInfoPanelDelegate
    {
        void OnSelectBuildClicked(short buildId);
        void OnProfileClicked(int userId);
        void OnEditClicked(short buildId);
        void OnCopyClicked(CopyBuildData data);
        void OnPanelSelected(BattleItemsBuildsPanel panel);

        IBattleItemsDescriptions GetBattleItemsDescriptions();
    }

    public interface IBattleItemsBuildsProvider
    {
        BattleItemsBuild[] GetBattleItemsBuilds(short heroID);
        void GetBattleItemsTopBuilds(short heroID, Action<BattleItemsTopBuild[]> callback);
        short GetBattleItemsSelectedBuildId(short heroID);

        string GetDefaultBuildNameTag(short heroID, short buildId);
    }
}
