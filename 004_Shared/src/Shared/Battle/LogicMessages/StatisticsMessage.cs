/*
 * Logic message wrapping a StatisticsModel. Construct stores the given model on a pooled instance,
 * and Serialize passes it to the serializer's overload for that type without writing any base
 * fields.
 */
using Shared.Pool;
using Shared.Protocol;
using Shared.BinarySerializer;

namespace Shared.Battle.LogicMessages
{
    public sealed class StatisticsMessage : LogicMessage
    {
        public static StatisticsMessage Construct(StatisticsModel statistics)
        {
            var result = ObjectPool<StatisticsMessage>.Allocate();
            result.mStatistics = statistics;
            return result;
        }
        
        private StatisticsModel mStatistics;
        public StatisticsModel Statistics
        {
            get {return mStatistics;}
        }

        public override bool Serialize(IBinarySerializer saver)
        {
            saver.Add(ref mStatistics);
            return true;
        }
    }
}
