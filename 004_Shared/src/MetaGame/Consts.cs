/*
 * Shared limits and markers for friend groups, plus a token length and a default geo node id.
 */
namespace MetaGame
{
    public class Consts
    {
        public Consts()
        {
        }

        /// <summary>
        /// A group holds 2 to 3 members with the leader at index 0, and allows up to 15
        /// invitations, marked 'i' or 'r'.
        /// </summary>
        public const int FRIEND_GROUP_MAX_INVITED = 15;
        public const int FRIEND_GROUP_MIN_SIZE = 2;
        public const int FRIEND_GROUP_MAX_SIZE = 3;
        public const char FRIEND_GROUP_INVITED = 'i';
        public const char FRIEND_GROUP_REJECTED = 'r';
        public const int FRIEND_GROUP_LEADER_INDEX = 0;

        public const int PLAYER_INFO_DATA_TOKEN_LENGTH = 32;

        public const byte DEFAULT_GEO_NODE_ID = 255;

    }
}
