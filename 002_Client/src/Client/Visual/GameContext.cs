/*
 * An immutable bundle of player data, social networks and unit descriptions, set once in the
 * constructor and passed around as one value.
 */
using Client.Social;
using Shared.CommonData;

namespace Client.Visual
{
    public struct GameContext
    {
        public readonly IPlayerData PlayerData;
        public readonly SocialNetworks SocialNetworks;
        public readonly Descriptions UnitDescriptions;

        public GameContext(IPlayerData pd, SocialNetworks sn, Descriptions ud)
        {
            PlayerData = pd;
            SocialNetworks = sn;
            UnitDescriptions = ud;
        }
    }
}
