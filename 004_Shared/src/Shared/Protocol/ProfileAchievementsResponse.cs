/*
 * Returns a player's achievements as one serialized array of PlayerContext.Achievement.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class ProfileAchievementsResponse : IDataStruct
    {
        public PlayerContext.Achievement[] Achievements;

        public ProfileAchievementsResponse()
        {
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref Achievements);
            return true;
        }
    }
}
