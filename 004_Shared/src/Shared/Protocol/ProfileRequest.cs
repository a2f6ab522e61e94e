/*
 * Asks for one player's profile, identified by a 64-bit PlayerId, the only serialized field.
 */
using Shared.BinarySerializer;
using Shared.Meta;

namespace Shared.Protocol
{
    public class ProfileRequest : IDataStruct
    {
        public long PlayerId;

        public ProfileRequest()
        { }

        public ProfileRequest(long playerId)
        {
            PlayerId = playerId;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref PlayerId);
            return true;
        }
    }
}
