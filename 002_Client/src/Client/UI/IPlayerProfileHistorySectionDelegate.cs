/*
 * Profile history section delegate. It gives hero and rune icons and rune colors, spark and battle
 * item data by short Id, and opens a battle result by its long Id.
 */
using UnityEngine;
using Shared.CommonData;

namespace Client.UI
{
    public interface IPlayerProfileHistorySectionDelegate : IPlayerProfileSectionDelegate
    {
        Sprite GetHeroIcon(int heroID);
        Sprite GetRuneIcon(int heroID, short runeID);
        Color GetRuneColor(int heroID, short runeID);
        ISparkData GetSparkData(short descID);
		IItemData GetSparkItemData(short shardItemID);
        IBattleItemData GetBattleItemData(short battleItemID);
        void ShowBattleResult(long battleID);
    }
}
