/*
 * Extends the async battle result request with PvE mission details. Its fields go onto the stream
 * after the base fields, and its Validate runs the base checks first.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class SaveAsyncPveBattleResultRequest : SaveAsyncBattleResultRequest
    {
        public string ActId;
        public string MissionId;
        public bool Completed;
        public int Stars;
        public bool Automatic;

        public SaveAsyncPveBattleResultRequest()
        {
        }

        public SaveAsyncPveBattleResultRequest(Meta.BattleType battleType, Meta.BattlePlayerResult[] results, long duration, string actId, string missionId, bool completed, int stars, bool automatic)
            : base(battleType, results, duration)
        {
            this.ActId = actId;
            this.MissionId = missionId;
            this.Completed = completed;
            this.Stars = stars;
            this.Automatic = automatic;
        }
        
        public override bool Serialize(IBinarySerializer dst)
        {
            // On a base failure this returns false before any PvE field is added.
            if (!base.Serialize(dst))
            {
                return false;
            }
            
            dst.Add(ref ActId);
            dst.Add(ref MissionId);
            dst.Add(ref Completed);
            dst.Add(ref Stars);
            dst.Add(ref Automatic);
            return true;
        }

        public override bool Validate()
        {
            if (!base.Validate())
            {
                return false;
            }

            // Stars must be 0 to 3, and a completed mission needs at least one star. Completed
            // with 0 stars fails, while not completed with 2 stars passes.
            return !string.IsNullOrEmpty(ActId) && !string.IsNullOrEmpty(MissionId) &&
                Stars >= 0 && Stars <= 3 && (!Completed || Stars > 0);
        }
    }
}
