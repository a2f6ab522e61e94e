/*
 * Exposes the missions description data as one property.
 */
using Shared.CommonData;

namespace Client.UI
{
    public interface IMissionsDescriptionProvider
    {
        IMissionsData MissionsDescription { get; }
    }
}
