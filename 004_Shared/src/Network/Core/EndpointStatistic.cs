/*
 * Value type that copies on assignment, holding long byte-in and byte-out counters and an int
 * connection time.
 */
namespace Network.Core
{
	public struct EndpointStatistic
	{
		public long BytesIn;
		public long BytesOut;
		public int ConnectionTime;
	}
}
