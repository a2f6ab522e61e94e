/*
 * Reports a player leaving a friend group together with a selfLeave flag, serialized as the id and
 * then the flag.
 */
using Shared.BinarySerializer;


namespace Shared.Protocol
{
		public class FriendGroupLeaveResponse : IDataStruct
		{
				public long playerId;
				public bool selfLeave;


				public FriendGroupLeaveResponse()
				{ }


				public FriendGroupLeaveResponse(long playerId, bool selfLeave)
				{
						this.playerId = playerId;
						this.selfLeave = selfLeave;
				}


				public bool Serialize(IBinarySerializer dst)
				{
						dst.Add(ref playerId);
						dst.Add(ref selfLeave);
						return true;
				}
		}
}
