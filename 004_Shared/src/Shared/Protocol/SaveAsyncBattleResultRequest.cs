/*
 * Request to save the result of an async battle: battle type, per-player results and duration.
 * Validate rejects requests the save cannot accept.
 */
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol
{
    public class SaveAsyncBattleResultRequest : IDataStruct
    {
        public BattleType BattleType;
        public BattlePlayerResult[] Results;
        public long Duration; // в тиках (миллисекундах) - Unity Time.realtimeSinceStartup

        public SaveAsyncBattleResultRequest()
        {

        }

        public SaveAsyncBattleResultRequest(BattleType battleType, BattlePlayerResult[] results, long duration)
        {
            BattleType = battleType;
            Results = results;
            Duration = duration;
        }
        public virtual bool Serialize(IBinarySerializer dst)
        {
            // The enum travels as one byte; casting it back after Add lets the same lines restore
            // BattleType when reading.
            byte type = (byte)BattleType;
            dst.Add(ref type);
            BattleType = (BattleType)type;
            dst.Add(ref Results);
            dst.Add(ref Duration);
            return true;
        }

        public virtual bool Validate()
        {
            // Synchronous PvP battles are refused, and so are null or empty result arrays and any
            // null entry.
            if(BattleType == BattleType.SyncPVP)
                return false;

            if (Results == null || Results.Length == 0)
                return false;
            foreach (var result in Results)
            {
                if (result == null)
                    return false;
            }
            return true;
        }
    }
}
