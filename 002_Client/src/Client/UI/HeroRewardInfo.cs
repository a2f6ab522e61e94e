/*
 * Bundles a hero from the player context with a reward and an icon sprite; as a struct it is
 * copied whenever passed or assigned.
 */
using Shared;
using Shared.Meta;
using Shared.Protocol;
using Shared.Protocol.Rewards;
using UISystem;
using Network;
using Shared.BinarySerializer;
using Client.Network;
using PlayerContext = Shared.Protocol.PlayerContext;

using Client.UI;

namespace Client.UI
{
    public struct HeroRewardInfo
    {
        public PlayerContext.Hero Hero;
        public RewardInfo Reward;
        public UnityEngine.Sprite Icon;
    }
}
