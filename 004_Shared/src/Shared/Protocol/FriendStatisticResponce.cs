/*
 * Summary of friend state: an online friend count and an unconfirmInvite flag, serialized in that
 * order.
 */
using Shared.BinarySerializer;


namespace Shared.Protocol
{
		public class FriendStatisticResponce : IDataStruct
		{
				public short onlineCount;
				public bool unconfirmInvite;


				public FriendStatisticResponce()
				{ }


				/// <summary>
				/// The int count is narrowed to short, so only values up to 32767 keep their
				/// meaning.
				/// </summary>
				public FriendStatisticResponce(int onlineCount, bool unconfirmInvite)
				{
						this.onlineCount = (short)onlineCount;
						this.unconfirmInvite = unconfirmInvite;
				}


				public bool Serialize(IBinarySerializer dst)
				{
						dst.Add(ref onlineCount);
						dst.Add(ref unconfirmInvite);
						return true;
				}
		}
}
