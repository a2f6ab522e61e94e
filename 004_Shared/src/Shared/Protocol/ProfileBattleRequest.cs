/*
 * Names one battle by its 64-bit BattleId, the only field serialized.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class ProfileBattleRequest : IDataStruct
    {
        public long BattleId;

        public ProfileBattleRequest()
        {}

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref BattleId);
            return true;
        }
    }
}
