/*
 * Carries PvE act progress as an ArrayOf<PveAct>. Each act is keyed by a string ActId and
 * serializes that id, its Stars count and its RewardUtilized flag, in that order. ToString prints
 * all three fields.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class PveActs : ArrayOf<PveAct>
    {
        public PveActs()
        {         
        }

        public PveActs(PveAct[] act) : base(act)
        {

        }

        public override string ToString()
        {
            return string.Format("[PveActs] {0}", base.ToString());
        }
    }

    public class PveAct : IDataStruct
    {
        public string ActId;
        public short Stars;
        public bool RewardUtilized;

        public PveAct()
        {           
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref ActId);
            dst.Add(ref Stars);
            dst.Add(ref RewardUtilized);
            return true;
        }

        public override string ToString()
        {
            return string.Format("[PveAct] ActId = '{0}'; Stars = '{1}'; RewardUtilized = '{2}'", ActId, Stars, RewardUtilized);
        }
    }
}
