/*
 * A hero skin's id, expiry, remaining uses and ownership, updated from protocol data or from a new
 * use count.
 */
using Shared.Protocol;

namespace Client.CoreLoop
{
    public interface IHeroSkinData
    {
        short SkinID { get; }
        int ActiveUntil { get; }
        int UseCountLeft { get; }
        bool IsOwned { get; }

        bool Update(Shared.Protocol.PlayerContext.HeroSkin skinData);
        bool Update(int useCountLeft);
    }
}
