/*
 * Bundles a hero from the player context with a reward and an icon sprite; as a struct it is
 * copied whenever passed or assigned.
 */
using Shared;
using Shared.Meta;
using Shared.Protocol;
using Shared.Protocol.Broadcasts;
using Shared.Protocol.Rewards;
using UISystem;
using MetaServer;
using Network;
using Shared.BinarySerializer;
using Log = Client.Utils.Log;
using Shared.Rune;
using IDataProvider = Core.GameLoop.IDataProvider;
using Shared.Profile;
using Client.Network;

using Common.MetaGame;
using SoundManagerUtils;
using Core;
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
