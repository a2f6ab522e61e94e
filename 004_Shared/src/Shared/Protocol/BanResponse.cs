/*
 * Answer carrying an unban time and a reason; Serialize passes the int before the string, so
 * readers must take them in that order.
 */
using Shared.BinarySerializer;

namespace Shared.Protocol
{
		public class BanResponse : IDataStruct
		{
				public int unbanTime;
				public string reason;


				public BanResponse()
				{ }


				public BanResponse(int unbanTime, string reason)
				{
						this.unbanTime = unbanTime;
						this.reason = reason;
				}


				public bool Serialize(IBinarySerializer dst)
				{
						dst.Add(ref unbanTime);
						dst.Add(ref reason);
						return true;
				}
		}
}
