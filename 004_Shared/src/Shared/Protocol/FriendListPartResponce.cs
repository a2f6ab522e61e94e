/*
 * Returns one page of friends as a FriendInfo array, serialized as a single nested array.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class FriendListPartResponce : IDataStruct
	{
		public FriendInfo[] friends;


		public FriendListPartResponce()
		{
		}


		public FriendListPartResponce( FriendInfo[] friends )
		{
			this.friends = friends;
		}


		public bool Serialize( IBinarySerializer dst )
		{
			dst.Add( ref friends );
			return true;
		}
	}
}
