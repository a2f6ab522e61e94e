/*
 * Reply to a saved async battle result, carrying the battle id and the rewards. Serialize writes
 * or reads BattleId before Rewards, and both sides must keep that order.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class SaveAsyncBattleResultResponse : IDataStruct
    {
        public long BattleId;

        public Rewards.RewardsResponse Rewards;

        public SaveAsyncBattleResultResponse()
        {

        }
        public SaveAsyncBattleResultResponse(long battleId, Rewards.RewardsResponse rewards)
        {
            BattleId = battleId;
            Rewards = rewards;
        }


        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref BattleId);
            dst.Add(ref Rewards);
            return true;
        }
    }
}
