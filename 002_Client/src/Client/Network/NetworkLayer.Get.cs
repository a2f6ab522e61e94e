/*
 * Exposes the meta network and daily event that other members of NetworkLayer assign.
 */
namespace Client.Network
{
	public partial class NetworkLayer
	{
		public Meta.Client.Network.IMetaNetwork MetaNetwork { get; private set; }

		public bool IsMetaConnected
		{
			get
			{
				// False until CreateMetaNetwork runs.
				return MetaNetwork != null && MetaNetwork.Connected;
			}
		}

		private DailyEvent dailyEvent;
		public DailyEvent DailyEvent
		{
			get { return dailyEvent; }
		}
	}
}
