/*
 * Asks for the rewards of one RewardPart, sent as a single byte.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.Rewards
{
    public class RewardsRequest : IDataStruct
    {
        public RewardPart Part;

        public RewardsRequest()
        { }

        public RewardsRequest(RewardPart part) : this()
        {
            Part = part;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            var value = (byte)Part;
            dst.Add(ref value);
            // The enum is rebuilt from the byte only when reading.
            if (dst.isReader())
                Part = (RewardPart)value;
            return true;
        }

        /// <summary>
        /// Rejects only RewardPart.Undefined; every other value passes.
        /// </summary>
        public bool Validate()
        {
            return Part != RewardPart.Undefined;
        }
    }
}
