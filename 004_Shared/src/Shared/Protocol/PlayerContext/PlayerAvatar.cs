/*
 * Gives the wire form of one player avatar: a single short AvatarId, which is all that Serialize
 * reads or writes.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class PlayerAvatar : IDataStruct
    {
        public short AvatarId;

        public PlayerAvatar()
        {          
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref AvatarId);
            return true;
        }

        public override string ToString()
        {
            return string.Format("[PlayerAvatar] AvatarId = '{0}'", AvatarId);
        }
    }
}
