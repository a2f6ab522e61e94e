/*
 * Asks to make avatar AvatarId active, sending that id alone.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class SetPlayerAvatarActiveRequest : IDataStruct
    {
        public short AvatarId;
        
        public SetPlayerAvatarActiveRequest(){}

        public SetPlayerAvatarActiveRequest(short avatarId)
        {
            AvatarId = avatarId;
        }

        public bool Validate()
        {
            // Unlike the other id checks, 0 passes here; only negative ids fail.
            return AvatarId >= 0;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref AvatarId);
            return true;
        }
    }
}
