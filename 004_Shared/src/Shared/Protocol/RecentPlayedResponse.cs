/*
 * Returns recent battles and friend infos as two arrays, added to the stream with recentPlayed
 * first.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class RecentPlayedResponse : IDataStruct
    {
        public RecentPlayed[] recentPlayed;
        public FriendInfo[] infos;

        public RecentPlayedResponse()
        {}

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref recentPlayed);
            dst.Add(ref infos);
            return true;
        }
    }
}
