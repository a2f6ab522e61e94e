/*
 * Exposes the inventory descriptions as one read-only property.
 */
using Shared.CommonData;

namespace Client.UI
{
    public interface IInventoryDescriptionsProvider
    {
        IInventoryDescriptions InventoryDescriptions { get; }
    }
}
