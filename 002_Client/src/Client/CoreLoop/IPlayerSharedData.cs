/*
 * Holds shared player data and applies either shared data changes or rotation hero changes, each
 * returning a bool.
 */
using Shared.Protocol;
using Shared.CommonData;

namespace Client.CoreLoop
{
    public interface IPlayerSharedData
    {
        PlayerSharedData SharedData { get; }
        bool Update(Shared.Protocol.PlayerContext.SharedDataChanges dataChanges);
        bool Update(Shared.Protocol.PlayerContext.RotationHeroesChanges heroDataChanges);
    }
}
