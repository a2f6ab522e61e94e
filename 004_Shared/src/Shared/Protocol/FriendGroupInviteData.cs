/*
 * Invite details for a friend group: the inviting player's id, name, avatar and an expiry value,
 * handed to the serializer in exactly that order.
 */
using Shared.BinarySerializer;


namespace Shared.Protocol
{
		public class FriendGroupInviteData : IDataStruct
		{
				public long playerId;
				public string name;
				public string avatar;
				public int expiry;


				public FriendGroupInviteData()
				{ }


				public FriendGroupInviteData(long playerId, string name, string avatar, int expiry)
				{
						this.playerId = playerId;
						this.name = name;
						this.avatar = avatar;
						this.expiry = expiry;
				}


				public bool Serialize(IBinarySerializer dst)
				{
						dst.Add(ref playerId);
						dst.Add(ref name);
						dst.Add(ref avatar);
						dst.Add(ref expiry);
						return true;
				}
		}
}
