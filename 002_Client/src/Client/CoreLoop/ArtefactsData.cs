/*
 * Holds the player's artefacts in a dictionary keyed by description id, merges arrays of protocol
 * records into it, and republishes itself through a BindType holder when anything was added or
 * changed. Create reuses the instance already held by the holder, or builds a new one that
 * registers itself. SetDescriptionsData must be called before the shard, upgrade and battle
 * queries, because they read artefact and inventory descriptions through the stored references.
 * GetBattleData keeps only artefacts whose description is enabled and packs each one's description
 * id and level into battle data.
 */
using System.Collections.Generic;
using System.Linq;

using Shared.Protocol.PlayerContext;
using Shared.CommonData;
using Shared.Battle.Artefacts;


namespace Client.CoreLoop
{
    public class ArtefactsData : IArtefactsData
    {
        private BindType<IArtefactsData> mHolder;
        private Dictionary<short, Artefact> mArtefacts = new Dictionary<short, Artefact>();


        /// <summary>
        /// Registers the new instance in the holder at once, so a later Create call finds it and
        /// reuses it instead of building another.
        /// </summary>
        protected ArtefactsData(BindType<IArtefactsData> holder)
        {
            mHolder = holder;
            mHolder.Set(this);
        }

        /// <summary>
        /// Republishes the same instance through the holder. Update calls it only when some
        /// artefact was added or changed.
        /// </summary>
        private void DataChanged()
        {
            mHolder.Set(this, true);
        }

        IArtefactsDescriptions mArtefactsDescriptions;
        IInventoryDescriptions mInventoryDescriptions;

        public void SetDescriptionsData(IArtefactsDescriptions artefactsdescriptions, IInventoryDescriptions inventoryDescriptions)
        {
            mArtefactsDescriptions = artefactsdescriptions;
            mInventoryDescriptions = inventoryDescriptions;
        }

        public IArtefactsDescriptions ArtefactsDescriptions { get { return mArtefactsDescriptions; } }
        public IInventoryDescriptions InventoryDescriptions { get { return mInventoryDescriptions; } }

        /// <summary>
        /// When the holder is empty, a new instance is built. Otherwise the held instance is
        /// cleared but not republished. If the holder holds some other IArtefactsData
        /// implementation, the cast yields null, null is returned and the held value is left in
        /// place.
        /// </summary>
        public static ArtefactsData Create(BindType<IArtefactsData> artefactsData)
        {
            ArtefactsData data = null;
            if (artefactsData.Get() != null)
            {
                data = artefactsData.Get() as ArtefactsData;
                if (data != null)
                {
                    data.Clear();
                }
            }
            else
            {
                data = new ArtefactsData(artefactsData);
            }
            return data;
        }

        public void Clear()
        {
            mArtefacts.Clear();
        }

        /// <summary>
        /// Unknown description ids become new artefacts and known ones are merged. Stored artefacts
        /// missing from the input are kept, not removed. Null or empty input returns false without
        /// notifying. For example, one new id plus one unchanged id gives true and one DataChanged
        /// call.
        /// </summary>
        public bool Update(Shared.Protocol.PlayerContext.Artefact[] artefactsData)
        {
            bool changed = false;
            if ((null == artefactsData) || (0 == artefactsData.Length))
            {
                return changed;
            }
            foreach (Shared.Protocol.PlayerContext.Artefact artefact in artefactsData)
            {
                Artefact artefactP = null;
                if (!mArtefacts.TryGetValue(artefact.DescriptionId, out artefactP))
                {
                    artefactP = new Artefact(artefact);
                    mArtefacts.Add(artefactP.DescriptionId, artefactP);
                    changed = true;
                }
                else
                {
                    changed |= artefactP.Update(artefact);
                }
            }

            if (changed)
            {
                DataChanged();
            }
            
            return changed;
        }

        /// <summary>
        /// Returns null for an id that has never been received.
        /// </summary>
        public IArtefact GetArtefact(short descId)
        {
            Artefact artefact = null;
            mArtefacts.TryGetValue(descId, out artefact);
            return artefact;
        }
        public int ArtefactsCount
        {
            get
            {
                return mArtefacts.Count;
            }
        }
           

        /// <summary>
        /// Lazily yields the stored artefacts in dictionary order. Adding entries through Update
        /// while this is being enumerated makes the dictionary enumerator throw.
        /// </summary>
        public IEnumerable<IArtefact> Artefacts
        {
            get
            {
                foreach (var pair in mArtefacts)
                {
                    yield return pair.Value;
                }
            }
        }

        /// <summary>
        /// Returns null when the id has no description, or when its shard item is missing or is not
        /// an artefact shard item.
        /// </summary>
        public IArtefactShardItemData GetArtefactShardData(short artefactId)
        {
            IArtefactData artefactData = ArtefactsDescriptions.GetDescription(artefactId);
            if (artefactData != null)
            {
                return GetArtefactShardData(artefactData);
            }

            return null;
        }

        /// <summary>
        /// The as cast returns null when the item data exists but is some other item type.
        /// </summary>
        public IArtefactShardItemData GetArtefactShardData(IArtefactData artefactData)
        {
            IItemData itemData = InventoryDescriptions.GetItemData(artefactData.ShardItemId);
            if (itemData != null)
            {
                return itemData as IArtefactShardItemData;
            }

            return null;
        }

        /// <summary>
        /// True only when all of these hold: the target level exists in the description, it is
        /// exactly one above the current level, it does not exceed the player level, and the owned
        /// count covers that level's shard cost. Example: a level 2 artefact with 30 shards, target
        /// 3 costing 25, and player level 5 gives true; target 4 gives false.
        /// </summary>
        public bool CanUpgradeArtefact(IArtefact targetUserArtefactData, int targetLevel, int playerLevel)
        {
            IArtefactData artefactdata = ArtefactsDescriptions.GetDescription(targetUserArtefactData.DescriptionId);
            if (artefactdata != null)
            {
                IArtefactLevelData artefactLVL = artefactdata.GetLevelData(targetLevel);
                if (artefactLVL != null)
                {
                    return (targetLevel <= playerLevel)
                           && ((targetUserArtefactData.Level + 1) == targetLevel)
                           && (targetUserArtefactData.Count >= artefactLVL.ShardsCount);
                }
            }
            return false;
        }

        /// <summary>
        /// Artefacts whose descriptions are disabled are left out. Item order follows dictionary
        /// enumeration.
        /// </summary>
        public PlayerArtefactsData GetBattleData(UnitDescription[] heroes)
        {
            PlayerArtefactsData.Item[] items = mArtefacts.Where(x => mArtefactsDescriptions.IsArtefactEnabled(x.Value.DescriptionId)).Select(x => new PlayerArtefactsData.Item(x.Value.DescriptionId, x.Value.Level)).ToArray();
            return new PlayerArtefactsData(items, heroes, mArtefactsDescriptions);
        }
    }
}
