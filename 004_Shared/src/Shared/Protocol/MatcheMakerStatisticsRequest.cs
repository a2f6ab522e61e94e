/*
 * Carries syncPvpBattles and a battleScriptType for matchmaker statistics.
 */
using Shared.BinarySerializer;
using Shared.Battle;

namespace Shared.Protocol
{
    public class MatcheMakerStatisticsRequest : IDataStruct
    {
        public int syncPvpBattles;
        public BattleScriptType battleScriptType;

        public MatcheMakerStatisticsRequest()
        {}

        public MatcheMakerStatisticsRequest(int syncPvpBattles, BattleScriptType battleScriptType)
        {
            this.syncPvpBattles = syncPvpBattles;
            this.battleScriptType = battleScriptType;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref syncPvpBattles);
            // The enum goes into the stream as one byte. Add takes it by ref, so the byte is
            // copied back afterwards; otherwise a value Add stores into tmp would not reach the
            // field.
            byte tmp = (byte) battleScriptType;
            dst.Add(ref tmp);
            battleScriptType = (BattleScriptType)tmp;
            return true;
        }
    }
}
