/*
 * Exposes player avatar descriptions.
 */
using Shared.CommonData;

namespace Client.UI
{
    public interface IAvatarDescriptionProvider
    {
        IPlayerAvatarDescriptions AvatarDescription { get; }
    }
}
