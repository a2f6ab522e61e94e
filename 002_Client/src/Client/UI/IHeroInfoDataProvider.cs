/*
 * Data source for the hero info screen. By hero Id, it gives descriptions, products, skins, rune
 * sets, battle item builds, equipment levels and inventory.
 */
using Client.CoreLoop;
using Shared.CommonData;
using Shared.Meta;
using Shared.Meta.BattleItems;
using Shared.Meta.ItemMall;

namespace Client.UI
{
    /// <summary>
    /// Hero Ids are int in some methods and short in others, so callers holding one type may need a
    /// cast.
    /// </summary>
    public interface IHeroInfoDataProvider
    {
		UnitDescription GetHeroDesciption(int heroID);

        IInventoryData Inventory { get; }
        Hero GetHeroProduct(int heroID);
        Currencies GetEquipUpgradePrice(int equipLevel);
        Skin GetSkinProduct(short heroID, short skinID);
        IHeroRuneSetData[] GetRuneSets(int heroID);
        BattleItemsBuild[] GetBattleItemsBuilds(short heroID);
        string GetDefaultBuildNameTag(short heroID, short buildId);
        short GetSelectedBattleItemsBuildId(short heroID);
        /// <summary>
        /// Top builds arrive through a callback, while the other getters return their values
        /// directly.
        /// </summary>
        void GetTopBattleItemsBuilds(short heroID, System.Action<BattleItemsTopBuild[]> callback);
        byte[] GetEquipmentLevels(int heroID);
        /// <summary>
        /// Try-style lookup: the bool result tells whether data was filled in.
        /// </summary>
        bool GetHeroData(int heroID, out IHeroData data);
        bool IsSkinAvailable(short heroID, short skinID);
    }
}
