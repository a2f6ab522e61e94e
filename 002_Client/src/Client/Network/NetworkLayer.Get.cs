/*
 * Exposes the meta network and daily event that other members of NetworkLayer assign, and whether
 * the layer exists yet.
 */
namespace Client.Network
{
	public partial class NetworkLayer
	{
		public Meta.Client.Network.IMetaNetwork MetaNetwork { get; private set; }

		/// <summary>True once Instance has made the network layer.</summary>
		public static bool Exists
		{
			get { return _instance != null; }
		}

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
