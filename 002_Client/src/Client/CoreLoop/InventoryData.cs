/*
 * The player's inventory as the meta server pushes it (UpdateInventory): the count of each item by
 * its description id (0 for an item not held), with the items' descriptions beside it. An update
 * replaces the counts of the items it names and keeps the others.
 */
using System.Collections.Generic;
using Shared.CommonData;

namespace Client.CoreLoop
{
    public class InventoryData : IInventoryData
    {
        private readonly Dictionary<short, InventoryItem> mItems = new Dictionary<short, InventoryItem>();

        public IInventoryDescriptions Descriptions { get; private set; }

        public void SetDescriptionsData(IInventoryDescriptions descriptions)
        {
            Descriptions = descriptions;
        }

        /// <summary>True when a count changed.</summary>
        public bool Update(Shared.Protocol.PlayerContext.InventoryItem[] itemsData)
        {
            bool changed = false;
            if (itemsData == null)
                return false;
            foreach (var item in itemsData)
            {
                InventoryItem held;
                if (!mItems.TryGetValue(item.DescriptionId, out held))
                {
                    held = new InventoryItem(item.DescriptionId);
                    mItems[item.DescriptionId] = held;
                    changed = true;
                }
                changed |= held.Update(item.Count);
            }
            return changed;
        }

        public int ItemsCount
        {
            get { return mItems.Count; }
        }

        public IEnumerable<IInventoryItem> Items
        {
            get { return mItems.Values; }
        }

        public IInventoryItem GetItem(short descId)
        {
            InventoryItem item;
            return mItems.TryGetValue(descId, out item) ? item : null;
        }

        public int GetItemCount(short descId)
        {
            InventoryItem item;
            return mItems.TryGetValue(descId, out item) ? item.Count : 0;
        }

        /// <summary>No recipe names parts here (IRecipeData has none): nothing is missing.</summary>
        public bool HaveAllUpgradeRecipeParts(IRecipeData recipe, byte targetLevel)
        {
            return true;
        }
    }
}
