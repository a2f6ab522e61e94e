/*
 * The player's inventory. Descriptions are set separately, Update applies protocol item data and
 * returns a bool, and items can be listed, counted or fetched by description id.
 * HaveAllUpgradeRecipeParts checks a recipe against a target byte level.
 */
using Shared.Protocol;
using Shared.CommonData;

namespace Client.CoreLoop
{
    public interface IInventoryData
    {
        IInventoryDescriptions Descriptions { get; }
        void SetDescriptionsData(IInventoryDescriptions descriptions);
        bool Update(Shared.Protocol.PlayerContext.InventoryItem[] itemsData);

        int ItemsCount { get; }
        System.Collections.Generic.IEnumerable<IInventoryItem> Items { get; }
        IInventoryItem GetItem(short descId);
        int GetItemCount(short descId);

        bool HaveAllUpgradeRecipeParts(IRecipeData recipe, byte targetLevel);
    }
}
