/*
 * Client-side network layer on top of NetworkBase. It owns a ClientEndPoint, validates connection
 * arguments, and turns the end point's peer callbacks into acknowledge and disconnect
 * notifications for subscribers. Connecting takes two steps: when the peer reports Connect, the
 * acknowledge is sent with the player id and secret key, and only a zero return code leads to
 * OnConnectionAcknowledge through a task given to EnqueueTask. Service must be called regularly;
 * it pumps the end point, refreshes ping figures and then runs the base service. Every disconnect
 * path calls Stop before OnDisconnect fires.
 */
using System;
using ExitGames.Client.Photon;
using Network.Core;
using static Log;
using Shared;

namespace Network.Client
{
	/// <summary>
	/// Describes how a connection ended: TYPE_CLOSE_REASON marks a server-sent close with its
	/// reason and extra text, and TYPE_NORMAL marks a status-driven disconnect.
	/// </summary>
	public struct PhotonSystemMessage
	{
		public enum Type
		{
			TYPE_NORMAL = 0,
			TYPE_CLOSE_REASON,
		};
			
		public StatusCode			status;
		public CloseReason			reason;
		public Type					type;
		public string				customData;
		
		public PhotonSystemMessage(StatusCode sc, CloseReason rs, string extraData, Type t)
		{
			status = sc;
			reason = rs;
			customData = extraData;
			type = t;
		}
		
		public override string ToString()
		{
			return string.Format("Type:{0}:Status:{1}:Reason:{2}:Message{3}", type, status, reason, customData);
		}
	}
	
	public class NetworkStatData
	{
		/// <summary>
		/// int.MaxValue stands for no measurement and is what PingService writes whenever the end
		/// point is not connected.
		/// </summary>
		public int		Ping = int.MaxValue;
		public int 		PingDelta = int.MaxValue;
		/// <summary>
		/// Moving average of received RCALL payload size in KB per call, updated in
		/// ReceivedDataCount.
		/// </summary>
		public double	IncomingKb = 0;
		
		public NetworkStatData()
		{
			
		}
		
		public void Clear()
		{
			Ping = int.MaxValue;
			PingDelta = int.MaxValue;
			IncomingKb = 0;
		}
	}
	
	public class ClientNetwork : NetworkBase, IPeerUser, INetworkStatDataProvider
	{
		public delegate void ConnectionAcknowledge();
		public ConnectionAcknowledge	OnConnectionAcknowledge;
		
		public delegate void ConnectionDelegate(PhotonSystemMessage data);
		public ConnectionDelegate		OnDisconnect;
		
		public ClientEndPoint		ClientEndPoint { get { return mClientEndPoint; } }
		
		protected Int64				PlayerId { get; private set; }
		
		/// <summary>
		/// Connected mirrors the peer state, while Connecting is this class's own flag: it is set
		/// in TryConnect and cleared on the first status callback or on a failed start.
		/// </summary>
		public bool							Connected { get { return mClientEndPoint.Connected; } }
		public bool							Connecting { get; private set; }
		public NetworkStatData				NetworkStatData { get { return mNetworkData; }}
		
		public string HostName
		{
			get
			{
				if (mClientEndPoint != null && mClientEndPoint.Peer != null)
				{
					return mClientEndPoint.Peer.ServerAddress;
				}
				return string.Empty;
			}
		}
		
		private ClientEndPoint		mClientEndPoint;
		private string				mSecretKey;
		private NetworkStatData		mNetworkData = new NetworkStatData();
		/// <summary>
		/// Previous peer status, used to suppress a repeated disconnect status. Starting at
		/// Disconnect means a Disconnect arriving before any other status is ignored.
		/// </summary>
		private StatusCode			mLastNetworkStatus = StatusCode.Disconnect;
		
		public ClientNetwork(Int64 playerId, int disconnectTimeout) : base()
		{
			PlayerId = playerId;
			mClientEndPoint = new ClientEndPoint(this, disconnectTimeout);
		}
		
		public virtual bool ConnectToFrontServer(string serverAddr, string appName, string secretKey, out string error)
		{
			// Checks run in the order key, address, app name; the first empty one sets error and
			// returns false without touching the connection.
			if (string.IsNullOrEmpty(secretKey))
			{
				error = "Connection secretKey isn't set";
				Log.Log.e(error);
				return false;
			}
			
			if (string.IsNullOrEmpty(serverAddr))
			{
				error = "Connection server addres isn't set";
				Log.Log.e(error);
				return false;
			}
			
			if (string.IsNullOrEmpty(appName))
			{
				error = "Connection server name isn't set";
				Log.Log.e(error);
				return false;
			}
			
			// Only a live connection is stopped here; an attempt still connecting is torn down
			// inside ClientEndPoint.Connect.
			if (Connected)
			{
				Stop();
			}
			
			return TryConnect(serverAddr, appName, secretKey, ConnectionProtocol.Tcp, out error);
		}
		
		protected bool TryConnect(string serverAddress, string appID, string secretKey, ConnectionProtocol protocolType, out string error)
		{
			error = string.Empty;
			Log.Log.d("Connecting to server {0} {1}", serverAddress, appID);
			bool ret_val = false;
			try
			{
				// The key is kept until the Connect status arrives, when it goes out in the
				// acknowledge.
				mSecretKey = secretKey;
				Connecting = true;
				ret_val = mClientEndPoint.Connect(serverAddress, appID, protocolType);
				// A true result means the attempt started, not that the peer is connected; Start
				// runs only in that case.
				if (ret_val)
				{
					Start();
				}
			}
			catch (Exception e)
			{
				error = string.Format("Connecting error {0}", e.Message);
				Log.Log.e(error);
				ret_val = false;
				Connecting = false;
			}
			// Covers both a false return and an exception, so Connecting never stays true after a
			// failed start.
			if (!ret_val)
			{
				Connecting = false;
				Log.Log.d("Can't connect");
			}
			return ret_val;
		}

		protected override void CloseConnection()
		{
			mClientEndPoint.CloseConnection();
			OnCloseConnection();
		}
		
		public override void Stop()
		{
			// Order: base stop, then the stats reset, then the end point is closed and
			// OnCloseConnection runs.
			base.Stop();
			mNetworkData.Clear();
			CloseConnection();
		}
		
		public override void Service()
		{
			// The end point is pumped first, so status and RCALL callbacks from this tick are
			// handled before ping is sampled and base.Service runs.
			mClientEndPoint.Service();
			PingService();
			base.Service();
		}

	    public void Send(byte[] data)
	    {
			mClientEndPoint.SendData(data);
	    }
		
		protected virtual void OnCloseConnection()
		{
			Log.Log.i("Client connection closed");
		}
		
		protected virtual void OnAcknowledged()
		{
			Log.Log.i("Client acknowledged.");
			if (OnConnectionAcknowledge != null)
				OnConnectionAcknowledge();
		}
		
		private void DisconnectInternal(PhotonSystemMessage message)
	    {
			// Stop runs before OnDisconnect, so handlers see a closed connection and cleared
			// stats.
			Stop();
			if (OnDisconnect != null)
				OnDisconnect(message);
	    }
		
		void IPeerUser.PeerStatusCallback(StatusCode statusCode)
		{
			// Any status ends the connecting phase.
			Connecting = false;
			switch (statusCode)
			{
				case StatusCode.Connect:
					// The callback wraps OnAcknowledged, so an override in a subclass is what
					// runs.
					mClientEndPoint.SendAcknowledge(PlayerId, mSecretKey, delegate() { OnAcknowledged(); });
					break;
				case StatusCode.TimeoutDisconnect:
					DisconnectInternal(new PhotonSystemMessage(statusCode, CloseReason.CONNECTION_TIMEOUT, string.Empty, PhotonSystemMessage.Type.TYPE_NORMAL));
					break;
				case StatusCode.DisconnectByServer:
				case StatusCode.DisconnectByServerUserLimit:
				case StatusCode.DisconnectByServerLogic:
				case StatusCode.Disconnect:
					// A status equal to the previous one is ignored. For example, after
					// ReasonedDisconnect has set Disconnect, a following Disconnect status
					// produces no second OnDisconnect.
					if (statusCode != mLastNetworkStatus)
						DisconnectInternal(new PhotonSystemMessage(statusCode, CloseReason.UNSPECIFIED_ERROR, string.Empty, PhotonSystemMessage.Type.TYPE_NORMAL));
					break;
				case StatusCode.ExceptionOnConnect:
					DisconnectInternal(new PhotonSystemMessage(statusCode, CloseReason.UNSPECIFIED_ERROR, string.Empty, PhotonSystemMessage.Type.TYPE_NORMAL));
					break;
				default:
					// Unexpected statuses trip an assert and are still treated as a disconnect.
					DBG.Diagnostics.Assert(false, "Unhandled PeerStatusCallback");
					DisconnectInternal(new PhotonSystemMessage(statusCode, CloseReason.UNSPECIFIED_ERROR, string.Empty, PhotonSystemMessage.Type.TYPE_NORMAL));
					break;
			}
			// Recorded after handling, so the duplicate check above always compares against the
			// previous status.
			mLastNetworkStatus = statusCode;
		}
		
		void IPeerUser.ReasonedDisconnect(CloseReason reason, string custmData)
		{
			Log.Log.e("Client connection closed. Reason - {0}, data = {1}", reason, custmData);
			// Set before disconnecting so that a later Disconnect status from the peer is
			// suppressed.
			mLastNetworkStatus = StatusCode.Disconnect;
			DisconnectInternal(new PhotonSystemMessage(StatusCode.Disconnect, reason, custmData, PhotonSystemMessage.Type.TYPE_CLOSE_REASON));
		}
		
		void IPeerUser.OnAcknowledeResponse(OnAcknowledge callback)
		{
			// The acknowledge callback is queued with EnqueueTask instead of running inside the
			// network callback; a null callback queues a task that does nothing.
			EnqueueTask(delegate()
			{
				if (callback != null)
				{
					callback();
				}
			});
		}
		
		void IPeerUser.OnRCall(byte[] data)
		{
			// Counts payload bytes, 0 for a null payload, before dispatching to the base OnRCall
			// with the end point as the source.
			ReceivedDataCount(data != null ? data.Length : 0);
			OnRCall(mClientEndPoint, data);
		}
		
		private void PingService()
		{
			int ping = int.MaxValue;
			int pingDelta = int.MaxValue;
			if (mClientEndPoint.Connected)
			{	
				// Halving gives one-way figures: a round trip of 120 with variance 30 gives Ping
				// 60 and PingDelta 15.
				ping = mClientEndPoint.RoundTripTime / 2;
				pingDelta = mClientEndPoint.RoundTripTimeVariance / 2;
			}
			mNetworkData.Ping = ping;
			mNetworkData.PingDelta = pingDelta;
		}
		
		protected void ReceivedDataCount(int count)
		{
			// Each call keeps 90% of the old average and adds 10% of this payload in KB. Starting
			// from 0, a 2048-byte payload gives 0.2 and a second one gives 0.38.
			mNetworkData.IncomingKb = mNetworkData.IncomingKb * 0.9 + ((double)count / 1024) * 0.1;
		}
		
		public virtual void ClearRecipients()
		{
			// Clears subscriber delegates only; the end point and the connection state are left as
			// they are.
			OnConnectionAcknowledge = null;
			OnDisconnect = null;
		}
	}
}
