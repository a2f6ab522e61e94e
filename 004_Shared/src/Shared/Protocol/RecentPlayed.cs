/*
 * Records one recent battle: an int battle time and the ids of its participants, added to the
 * stream in that order. The participants array is stored as the same reference that was passed in.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class RecentPlayed : IDataStruct
    {
        public int battleTime;
        public long[] participants;

        public RecentPlayed()
        {}

        public RecentPlayed(int battleTime, long[] participants)
        {
            this.battleTime = battleTime;
            this.participants = participants;
        }

        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref battleTime);
            dst.Add(ref participants);
            return true;
        }
    }
}
