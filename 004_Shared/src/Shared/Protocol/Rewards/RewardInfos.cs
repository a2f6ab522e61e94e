/*
 * Groups RewardInfo entries under one RewardPart.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.Rewards
{
    public class RewardInfos : IDataStruct
    {
        public RewardPart Part;
        public RewardInfo[] Rewards;

        public RewardInfos()
        {}

        public bool Serialize(IBinarySerializer dst)
        {
            // Part goes out first as a byte and is cast back only when reading; the Rewards array
            // follows.
            var refTmp = (byte)Part;
            dst.Add(ref refTmp);
            if (dst.isReader())
                Part = (RewardPart)refTmp;
            dst.Add(ref Rewards);
            return true;
        }
    }
}
