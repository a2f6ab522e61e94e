/*
 * Pairs spark data with shard item data for a battle result.
 */
using Shared.CommonData;

namespace Client.UI
{
    public struct BattleResultArtefactInfo
    {
        public ISparkData sparkData;
        public IItemData shardData;
    }
}
