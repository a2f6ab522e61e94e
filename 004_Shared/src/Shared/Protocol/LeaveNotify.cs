/*
 * Lists players who left. The single-id constructor wraps its id in a one-element array, so both
 * constructors fill the same array field.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
    public class LeaveNotify : IDataStruct
    {
        public long[] playerIds;


        public LeaveNotify()
        {
        }


        public LeaveNotify(long playerId)
        {
            this.playerIds = new[] {playerId};
        }


        public LeaveNotify(long[] playerIds)
        {
            this.playerIds = playerIds;
        }


        public bool Serialize(IBinarySerializer dst)
        {
            dst.Add(ref playerIds);
            return true;
        }
    }
}
