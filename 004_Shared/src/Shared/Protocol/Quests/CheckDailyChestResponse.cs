/*
 * Wraps one RewardsResponse, serialized as a nested value, as the only field of the daily chest
 * check reply.
 */
using Shared.BinarySerializer;
using Shared.Protocol.Rewards;

namespace Shared.Protocol.Quests
{
    public class CheckDailyChestResponse : IDataStruct
    {
        public RewardsResponse Rewards;

        public CheckDailyChestResponse()
        {}

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Rewards);
            return true;
        }
    }
}
