/*
 * Requests one page of the friend list, filtered by type and paged with offset and limit.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
	public class FriendListPartRequest : IDataStruct
	{
		public const int MAX_LIMIT = 15;

		/// <summary>
		/// Members take the values 0 to 4 in order; max is the upper bound that validate checks
		/// against.
		/// </summary>
		public enum Type : byte { All = 0, Confirmed, Incomming, Outgoing, max }

		public Type type;
		public short offset;
		public short limit;


		public FriendListPartRequest()
		{
		}


		public FriendListPartRequest( Type type, short offset, short limit )
		{
			this.type = type;
			this.offset = offset;
			this.limit = limit;
		}


		public bool Serialize( IBinarySerializer dst )
		{
			byte tmpByte = (byte)type;
			dst.Add( ref tmpByte );
			type = (Type)tmpByte;
			dst.Add( ref offset );
			dst.Add( ref limit );
			return true;
		}


		/// <summary>
		/// Accepts a type below max, an offset of 0 or more and a limit of 1 to MAX_LIMIT; e.g. a
		/// limit of 16 or type max fails.
		/// </summary>
		public bool validate()
		{
			return (byte)type >= (byte)Type.All && (byte)type < (byte)Type.max && offset >= 0 && limit > 0 && limit <= MAX_LIMIT;
		}
	}
}
