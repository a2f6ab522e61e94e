/*
 * Lazily creates the singleton along with a persistent helper GameObject whose FixedUpdate and
 * OnDestroy call back here. Each fixed step drives service in milliseconds, and destroying the
 * helper closes connections. CreateMetaNetwork stops any existing meta network before replacing
 * it.
 */
using UnityEngine;

using Meta.Client.Network;
using Client.Core;

namespace Client.Network
{
	public partial class NetworkLayer : INetworkLayerHelperOwner
	{
		private static NetworkLayer _instance;
		private NetworkLayerHelperBehaviour helper;

		protected NetworkLayer()
		{
			var go = new GameObject("NetworkLayer", new System.Type[] { typeof(NetworkLayerHelperBehaviour) });
			// Survives scene loads, so ticking and shutdown outlive any single scene.
			GameObject.DontDestroyOnLoad(go);
			helper = go.GetComponent<NetworkLayerHelperBehaviour>();
			helper.Owner = this;
		}

		public static NetworkLayer Instance
		{
			get
			{
				if (_instance == null) _instance = new NetworkLayer();
				return _instance;
			}
		}

		void INetworkLayerHelperOwner.FixedUpdate()
		{
			float dt = Time.fixedDeltaTime;
			// Truncates to whole milliseconds, e.g. 0.02 s gives 20.
			service((int)(dt * 1000d));
		}

		void INetworkLayerHelperOwner.OnDestroy()
		{
			this.CloseAllConnections();
			// Clearing helper makes later CheckDailyEvent calls do nothing.
			helper = null;
		}

		public void InitDailyEvent(string url)
		{
			dailyEvent = new DailyEvent(url);
		}

		public IMetaNetwork CreateMetaNetwork(long playerId)
		{
			if (MetaNetwork != null) MetaNetwork.Stop();

			MetaNetwork = new MetaNetwork(playerId
										 , Director.Instance.GameConfig.MetaDisconnectTimeout
										 , Director.Instance.GameConfig.socketConnectTimeout.Data
										 , new global::Network.ResponseWaiter()
										 );

			return MetaNetwork;
		}
	}
}
