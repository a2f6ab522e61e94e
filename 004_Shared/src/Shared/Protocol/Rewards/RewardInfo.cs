/*
 * Describes one reward as a type, a short subtype and an int value, with the RewardType enum sent
 * as a single byte.
 */
using System;
using Shared.BinarySerializer;
using Shared.Protocol.PlayerContext;

namespace Shared.Protocol.Rewards
{
    public class RewardInfo : IDataStruct
    {
        public RewardType Type;
        public short Subtype;
        public int Value;

        public RewardInfo()
        {
        }

        public virtual bool Serialize(IBinarySerializer dst)
        {
            // The cast back copies whatever Add leaves in the byte into Type.
            byte byteRewardType = (byte)Type;
            
            dst.Add(ref byteRewardType);
            Type = (RewardType)byteRewardType;
            
            dst.Add(ref Subtype);
            dst.Add(ref Value);
            return true;
        }
    }
}
