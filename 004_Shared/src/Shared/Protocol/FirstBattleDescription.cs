/*
 * Pairs a battle id with the player data set for that battle. Serialize adds battleId and then
 * playersSet, so this order fixes their position in the stream, and it always reports success.
 */
using Shared.BinarySerializer;
using Shared.Battle;

namespace Shared.Protocol
{
    public class FirstBattleDescription : IDataStruct
    {
        public long battleId;
        public PlayerDataSet playersSet;

        public FirstBattleDescription()
        {

        }

        public FirstBattleDescription(long battleId, PlayerDataSet playersSet)
        {
            this.battleId = battleId;
            this.playersSet = playersSet;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref battleId);
            dst.Add(ref playersSet);

            return true;
        }
    }
}
