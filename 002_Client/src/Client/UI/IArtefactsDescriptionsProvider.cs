/*
 * Gives UI code access to the shared artefact descriptions.
 */
using Shared.CommonData;

namespace Client.UI
{
    public interface IArtefactsDescriptionsProvider
    {
        IArtefactsDescriptions ArtefactsDescriptions { get; }
    }
}
