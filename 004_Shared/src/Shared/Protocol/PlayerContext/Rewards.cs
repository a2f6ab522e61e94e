/*
 * Describes a reward as a list of groups. Rewards holds an array of RewardsGroup, and each group
 * pairs a RewardPart with a count.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class Rewards : IDataStruct
    {
        public RewardsGroup[] RewardsGroups;

        public Rewards()
        {
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref RewardsGroups);
            return true;
        }

        public override string ToString()
        {
            // A null array and an empty array both print "[Rewards] null".
            if (RewardsGroups != null && RewardsGroups.Length > 0)
                return string.Format("[Rewards] '{0}'", RewardsGroups);
            return "[Rewards] null";
        }
    }

    public class RewardsGroup : IDataStruct
    {
        public Protocol.Rewards.RewardPart Part;
        public int Count;

        public RewardsGroup()
        {
        }

        public bool Serialize(IBinarySerializer dst)
        {
            // Part travels as one byte. The cast back to RewardPart happens only when reading, so
            // writing leaves the field as it was.
            var part = (byte)Part;
            dst.Add(ref part);
            if (dst.isReader())
                Part = (Protocol.Rewards.RewardPart)part;
            dst.Add(ref Count);
            return true;
        }

        public override string ToString()
        {
            return string.Format("[RewardsGroup] Part = '{0}', Count = '{1}'", Part, Count);
        }
    }
}
