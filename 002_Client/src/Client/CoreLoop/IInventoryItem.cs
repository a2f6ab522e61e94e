/*
 * An inventory entry: its short description id and the count held.
 */
using Shared.Protocol;
using Shared.CommonData;

namespace Client.CoreLoop
{
    public interface IInventoryItem
    {
        short DescriptionId { get; }
        int Count { get; }
    }
}
