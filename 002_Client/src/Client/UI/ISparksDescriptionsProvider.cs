/*
 * Exposes the spark descriptions as one property.
 */
using Shared.CommonData;

namespace Client.UI
{
    public interface ISparksDescriptionsProvider
    {
        ISparksDescriptions SparksDescriptions { get; }
    }
}
