/*
 * One friend list entry: id, name, level and avatar, plus two enum states for the relationship and
 * the online status. Serialize sends the four plain fields first and then each enum as a single
 * byte.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class FriendInfo : IDataStruct
	{
		public long playerId;
		public string name;
		public int level;
		public string avatar;
		public FriendRequestStatus relationship;
		public FriendOnlineStatus onlineStatus;


		public FriendInfo() { }


		public FriendInfo( long playerId, string name, int level, string avatar, FriendRequestStatus relationship, FriendOnlineStatus onlineStatus )
		{
			this.playerId = playerId;
			this.name = name;
			this.level = level;
			this.avatar = avatar;
			this.relationship = relationship;
			this.onlineStatus = onlineStatus;
		}


		public bool Serialize( IBinarySerializer dst )
		{
			dst.Add( ref playerId );
			dst.Add( ref name );
			dst.Add( ref level );
			dst.Add( ref avatar );

			// Each enum is narrowed to a byte before Add and cast back afterwards, so values above
			// 255 cannot be carried, and a byte set by the serializer ends up in the field.
			byte tmpByte = (byte)relationship;
			dst.Add( ref tmpByte );
			relationship = (FriendRequestStatus)tmpByte;

			tmpByte = (byte)onlineStatus;
			dst.Add( ref tmpByte );
			onlineStatus = (FriendOnlineStatus)tmpByte;

			return true;
		}
	}
}
