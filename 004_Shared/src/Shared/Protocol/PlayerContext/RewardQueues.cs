/*
 * Serializes the player's reward queues. RewardQueues is an ArrayOf<RewardQueue> with an extra
 * MonthlyQueueDescId, and each RewardQueue holds its description id, two item indexes, an
 * availability time and an array of Currencies costs.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class RewardQueues : ArrayOf<RewardQueue>
    {
        public short MonthlyQueueDescId;

        public RewardQueues()
        {}

        /// <summary>
        /// The implicit base constructor receives nothing; Items is set directly afterwards.
        /// </summary>
        public RewardQueues(RewardQueue[] items, short monthlyQueueDescId)
        {
            Items = items;
            MonthlyQueueDescId = monthlyQueueDescId;
        }

        /// <summary>
        /// This override does not call the base Serialize. It writes the Items array directly and
        /// then MonthlyQueueDescId, so the layout is this method's own.
        /// </summary>
        public override bool Serialize(IBinarySerializer saver)
        {
            saver.Add(ref Items);
            saver.Add(ref MonthlyQueueDescId);
            return true;
        }

        /// <summary>
        /// Builds the text by hand. With MonthlyQueueDescId 5 and two queues whose ToString gives A
        /// and B, it yields "[RewardQueues] 5, [Array]{  A; B; }". With null or no items it yields
        /// "[RewardQueues] 5, [Array] EMPTY".
        /// </summary>
        public override string ToString()
        {
            string queues = "[Array]";
            if (Items == null || Items.Length == 0)
            {
                queues += " EMPTY";
            }
            else
            {
                queues += "{ ";
                foreach (var item in Items)
                {
                    queues += string.Format(" {0};", item.ToString());
                }
                queues += " }";
            }

            return string.Format("[RewardQueues] {0}, {1}", MonthlyQueueDescId, queues);
        }
    }

    public class RewardQueue : IDataStruct
    {
        public short DescriptionId;
        public int LastItemIndex;
        public int ActiveItemIndex;
        public int AvailableTime;
        public Meta.Currencies[] costs;

        public RewardQueue()
        {
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref DescriptionId);
            dst.Add(ref LastItemIndex);
            dst.Add(ref ActiveItemIndex);
            dst.Add(ref AvailableTime);
            dst.Add(ref costs);
            return true;
        }

        public override string ToString()
        {
            return string.Format("[RewardQueue] DescriptionId = '{0}'; ActiveItemIndex = '{1}'", DescriptionId, ActiveItemIndex);
        }
    }
}
