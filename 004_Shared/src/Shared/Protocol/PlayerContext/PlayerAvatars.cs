/*
 * Builds a serializable list of PlayerAvatar entries on ArrayOf, adding only a labelled ToString.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol.PlayerContext
{
    public class PlayerAvatars : ArrayOf<PlayerAvatar>
    {
        public PlayerAvatars()
        {           
        }

        public PlayerAvatars(PlayerAvatar[] avatars) : base(avatars)
        {
        }

        public override string ToString()
        {
            return string.Format("[PlayerAvatars] {0}", base.ToString());
        }
    }
}
