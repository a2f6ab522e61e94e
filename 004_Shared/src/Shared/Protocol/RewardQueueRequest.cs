/*
 * Takes from a reward queue. After QueueId it serializes a count, a UseHard flag and an IsForced
 * flag, in that order.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class RewardQueueRequest : IDataStruct
    {
        public short QueueId;
		public int Count;
        public bool UseHard;
        public bool IsForced;

        public RewardQueueRequest()
        {
            UseHard = false;
            IsForced = true;
        }

        /// <summary>
        /// Chains to the default constructor, then overwrites all four fields. A call with only a
        /// queue id yields Count 1, IsForced true and UseHard false.
        /// </summary>
        public RewardQueueRequest(short queueId, bool isForced = true, int count = 1, bool useHard = false) : this()
        {
            QueueId = queueId;
            IsForced = isForced;
	        Count = count;
	        UseHard = useHard;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref QueueId);
            dst.Add(ref Count);
            dst.Add(ref UseHard);
            dst.Add(ref IsForced);
            return true;
        }

        /// <summary>
        /// Checks QueueId alone: 0 passes and -1 fails. Count and the flags are not examined.
        /// </summary>
        public bool Validate()
        {
            return QueueId >= 0;
        }
    }
}
