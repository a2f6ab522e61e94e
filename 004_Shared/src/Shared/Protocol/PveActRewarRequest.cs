/*
 * Claims the reward of the PvE act with the given string ActId, with an IsForced flag serialized
 * after it.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class PveActRewarRequest : IDataStruct
    {
        public string ActId;
        public bool IsForced;

        /// <summary>
        /// IsForced starts true here. The other constructor chains here and then applies its own
        /// argument.
        /// </summary>
        public PveActRewarRequest()
        {
            IsForced = true;
        }

        public PveActRewarRequest(string actId, bool isForced = true) : this()
        {
            ActId = actId;
            IsForced = isForced;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref ActId);
            dst.Add(ref IsForced);
            return true;
        }
    }
}
