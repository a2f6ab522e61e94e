/*
 * Returns the rewards as three RewardInfo arrays plus the rewarded player and heroes, written in
 * that order.
 */
using Shared.BinarySerializer;
using Shared.Protocol.PlayerContext;

namespace Shared.Protocol.Rewards
{
    public class RewardsResponse : IDataStruct
    {
        public RewardInfo[] BaseRewards;
        public RewardInfo[] WinRewards;
        public RewardInfo[] PlayerLevelUpRewards;
        public Player RewardedPlayer;
        public Hero[] RewardedHeroes;

        public RewardsResponse()
        {
        }

        public bool IsValid
        {
            get
            {
                // Any non-null array counts, even an empty one.
                return BaseRewards != null || WinRewards != null || PlayerLevelUpRewards != null;
            }
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref BaseRewards);
            dst.Add(ref WinRewards);
            dst.Add(ref PlayerLevelUpRewards);

            dst.Add(ref RewardedPlayer);
            dst.Add(ref RewardedHeroes);

            return true;
        }

        public bool IsLevelUp()
        {
            // Level-up rewards decide the answer first. Otherwise the player's Level is compared
            // with OldLevelData.Level: 5 over 4 is a level-up, and 4 over 4 is not.
            if (PlayerLevelUpRewards != null && PlayerLevelUpRewards.Length > 0)
            {
                return true;
            }

            // Reaching this line requires RewardedPlayer and its OldLevelData to be set.
            if (RewardedPlayer.Level > RewardedPlayer.OldLevelData.Level)
            {
                return true;
            }

            return false;
        }
    }
}
