/*
 * Extends RewardInfo with an array of nested RewardInfo entries.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.Rewards
{
    public class ChestRewardInfo : RewardInfo
    {
        public RewardInfo[] Infos;

        public ChestRewardInfo()
        {}

        /// <summary>
        /// Base fields come first, then Infos. A failed base step returns false.
        /// </summary>
        public override bool Serialize(IBinarySerializer dst)
        {
            if (!base.Serialize(dst))
                return false;
            dst.Add(ref Infos);
            return true;
        }
    }
}
