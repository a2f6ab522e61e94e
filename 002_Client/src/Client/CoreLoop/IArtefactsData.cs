/*
 * Holds the player's artefacts together with the artefact and inventory descriptions they refer
 * to. The descriptions are set separately from the artefact list, which Update refreshes from
 * protocol data. Lookups, shard data, upgrade checks and battle data then draw on both.
 */
using Shared.Battle.Artefacts;
using Shared.CommonData;
using Shared.Protocol.PlayerContext;
using System.Collections.Generic;

namespace Client.CoreLoop
{
    public interface IArtefactsData
    {
        IArtefactsDescriptions ArtefactsDescriptions { get; }
        IInventoryDescriptions InventoryDescriptions { get; }
        
        void SetDescriptionsData(IArtefactsDescriptions artefactsdescriptions, IInventoryDescriptions inventoryDescriptions);
        bool Update(Shared.Protocol.PlayerContext.Artefact[] artefactsData);

        int ArtefactsCount
        {
            get;
        }
        IEnumerable<IArtefact> Artefacts { get; }
        IArtefact GetArtefact(short descId);
        IArtefactShardItemData GetArtefactShardData(short artefactId);
        /// <summary>
        /// This overload looks up shard data from a description object rather than from an artefact
        /// ID.
        /// </summary>
        IArtefactShardItemData GetArtefactShardData(IArtefactData artefactData);

        bool CanUpgradeArtefact(IArtefact targetUserArtefactData, int targetLevel, int playerLevel);

        PlayerArtefactsData GetBattleData(UnitDescription[] heroes);
    }
}
