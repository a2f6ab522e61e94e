/*
 * Asks to collect an achievement reward by its description id, adding DescriptionId and then
 * IsForced to the stream.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class CollectAchievementRewardRequest : IDataStruct
    {
        public short DescriptionId;
        public bool IsForced;

        public CollectAchievementRewardRequest()
        {
            IsForced = true;
        }
        
        /// <summary>
        /// Chains to the parameterless constructor, then replaces its IsForced default of true with
        /// the argument.
        /// </summary>
        public CollectAchievementRewardRequest(short descId, bool isForced = true) : this()
        {
            DescriptionId = descId;
            IsForced      = isForced;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref DescriptionId);
            dst.Add(ref IsForced);

            return true;
        }

        public bool Validate()
        {
            return DescriptionId > 0;
        }
    }
}
