/*
 * The player's sparks. Both description sets are supplied in one call, Update applies protocol
 * spark data and returns a bool, and sparks can be listed, counted or fetched by description id.
 * It also gives shard data for a spark, checks an upgrade to a target level, and builds battle
 * sparks: all available ones, one by id, an average by rarity, or a random one.
 */
using System;
using System.Collections.Generic;
using Shared.CommonData;
using Shared.Protocol;
using Shared.Battle;

namespace Client.CoreLoop
{
    public interface ISparksData
    {
        ISparksDescriptions SparksDescriptions { get; }
        IInventoryDescriptions InventoryDescriptions { get; }
        void SetDescriptionsData(ISparksDescriptions sparksDescriptions, IInventoryDescriptions inventoryDescriptions);
        bool Update(Shared.Protocol.PlayerContext.Spark[] sparksData);

        int SparksCount { get; }
        System.Collections.Generic.IEnumerable<ISpark> Sparks { get; }
        ISpark GetSpark(short descId);

        ISparkShardItemData GetSparkShardData(short asparkId);
        ISparkShardItemData GetSparkShardData(ISparkData sparkData);

        bool CanUpgradeSpark(ISpark targetUserArtefactData, int targetLevel);

        Shared.Battle.Spark[] GetAvailableBattleSparks();
        Shared.Battle.Spark GetAvailableBattleSpark(short descId);
        Shared.Battle.Spark GetAverageSparkByRarity(short sparkId);
        /// <summary>
        /// Uses the caller's Random, so the spark it picks depends on that generator's seed and
        /// state.
        /// </summary>
        Shared.Battle.Spark GetRandomSpark(System.Random rnd);
    }
}
