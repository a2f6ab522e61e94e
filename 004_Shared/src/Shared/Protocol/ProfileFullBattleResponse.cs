/*
 * Returns a single BattleResult, serialized as one nested value.
 */
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol
{
    public class ProfileFullBattleResponse : IDataStruct
    {
        public BattleResult Battle;

        public ProfileFullBattleResponse()
        {}

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Battle);
            return true;
        }
    }
}
