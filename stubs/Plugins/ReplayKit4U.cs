/*
 * Stand-in for the ReplayKit4U plugin (iOS screen broadcasting; not the vendor's code): there is
 * no broadcasting service on this host, so broadcasting is never available.
 */
namespace Client.ReplayKit4U
{
	public static class ReplayKit4U
	{
		public static bool IsBroadcastingAvailable
		{
			get { return false; }
		}
	}
}
