/*
 * Adapts a Photon peer to IEndPoint. Connect builds a fresh peer and resets per-connection state.
 * Service must be polled to pump the peer and to enforce both the connect deadline and a receive
 * timeout. Photon callbacks are routed to the IPeerUser given at construction. Outgoing game data
 * goes out as RCALL operations, while incoming RCALL events, server close notices and the
 * acknowledge response are handed back to that user. The callback passed to SendAcknowledge is
 * held until the acknowledge response arrives or the peer is torn down.
 */
using System;
using System.Collections.Generic;
using Network.Core;
using Network.Core.Shared;
using Network.Core.Operations;
using static Log;
using Shared;

namespace Network.Client
{
	public class ClientEndPoint : ExitGames.Client.Photon.IPhotonPeerListener, IEndPoint
	{
		public ExitGames.Client.Photon.PhotonPeer	Peer			{ get { return mPeer; } }
		/// <summary>
		/// Both round-trip values read 0 while there is no peer, that is before Connect or after
		/// any disconnect.
		/// </summary>
		public int									RoundTripTime	{ get { return mPeer == null ? 0 : mPeer.RoundTripTime; } }
		public int									RoundTripTimeVariance { get { return mPeer == null ? 0 : mPeer.RoundTripTimeVariance; } }
		
		private ExitGames.Client.Photon.PhotonPeer	mPeer;
		private readonly IPeerUser					mUser;
		private OnAcknowledge						mAcknowledgeCallback;
		private int									disconnectTimeout;
		private bool								mRealibility;
		/// <summary>
		/// Absolute Unix time in milliseconds after which a peer still in the connecting state is
		/// given up on; 0 when no attempt is pending.
		/// </summary>
		private long								mConnectingStateETA = 0;
		
		/// <summary>
		/// Reused parameter dictionary for byte-payload sends; the data slot holds the payload only
		/// for the duration of one send.
		/// </summary>
		private readonly Dictionary<byte, object> mData = new Dictionary<byte, object>();
		
		public ClientEndPoint(IPeerUser stateUser, int disconnectTimeout)
		{
			mUser = stateUser;
			this.disconnectTimeout = disconnectTimeout;
			// The key is added once here so SendOperation can later assign through the indexer.
			mData.Add((byte)ParameterKey.eRCallData, null);
		}
		
		public bool Connect(string serverAddress, string appID, ExitGames.Client.Photon.ConnectionProtocol protocolType)
		{
			// Any earlier peer is torn down first, so a second Connect never leaves two peers
			// alive.
			DisconnectInternal();
			// mRealibility is passed to every OpCustom call and is true only when Udp is
			// requested; the peer itself is created with Tcp whatever protocolType says.
			mRealibility = protocolType == ExitGames.Client.Photon.ConnectionProtocol.Udp;
			mPeer = new ExitGames.Client.Photon.PhotonPeer(this, ExitGames.Client.Photon.ConnectionProtocol.Tcp);
			mPeer.WarningSize = 1000;
			mPeer.DisconnectTimeout = disconnectTimeout;
			// Connect deadline: with a disconnectTimeout of 10000 started at time T, Service stops
			// waiting at T+10000.
			mConnectingStateETA = UnixTime.FutureUnixTimeMs(disconnectTimeout);
			// Passing null switches simulation off on the new peer, so lag settings never carry
			// over from a previous peer.
			SetNetworkSimulation(null);
			return mPeer.Connect(serverAddress, appID);
		}
		
		public void SendAcknowledge(Int64 playerId, string secretKey, OnAcknowledge callback)
		{
			mAcknowledgeCallback = callback;
			Dictionary<byte, object> requestData = new Dictionary<byte, object>();
			requestData.Add((byte)ParameterKey.eUserId, playerId);
			// A null key is sent as an empty string.
			requestData.Add((byte)ParameterKey.eSecretHash, secretKey ?? string.Empty);
			requestData.Add((byte)ParameterKey.eProtocolHash, ProtocolVersion.PROTOCOL_HASH);
			SendOperation(OperationCode.CLIENT_ACKNOWLEDGE, requestData);
		}
		
		public void SetNetworkSimulation(NetworkQualityParameters par)
		{
			// Does nothing before Connect, and settings passed at that point are not remembered.
			if (mPeer == null)
				return;
			if (par == null)
			{
				mPeer.IsSimulationEnabled = false;
			}
			else
			{
				mPeer.IsSimulationEnabled = par.mSimulateLags;
				ExitGames.Client.Photon.NetworkSimulationSet ns = mPeer.NetworkSimulationSettings;
				// Ping is split evenly between the two directions, so a Ping of 200 adds 100 ms
				// each way; integer division drops the half for odd values.
				ns.IncomingLag = ns.OutgoingLag = par.Ping / 2;
			}
		}
		
		/// <summary>
		/// Maps ERROR to Log.e, WARNING to Log.w and every other level to Log.d.
		/// </summary>
		void ExitGames.Client.Photon.IPhotonPeerListener.DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
		{
			switch (level)
			{
				case ExitGames.Client.Photon.DebugLevel.ERROR:
				{
					Log.Log.e(message);
				}
				break;
				case ExitGames.Client.Photon.DebugLevel.WARNING:
				{
					Log.Log.w(message);
				}
				break;
				default:
				{
					Log.Log.d(message);
				}
				break;
			}
		}
		
		void ExitGames.Client.Photon.IPhotonPeerListener.OnEvent(ExitGames.Client.Photon.EventData photonEventData)
		{
			OperationCode opCode = (OperationCode)photonEventData.Code;
			switch (opCode)
			{
				case OperationCode.RCALL:
				{
					Dictionary<byte, object> dict = photonEventData.Parameters;
					byte[] data = (byte[])dict[(byte)ParameterKey.eRCallData];
					mUser.OnRCall(data);
				}
				break;
				case OperationCode.CLOSE_CONNECTION:
				{
					Dictionary<byte, object> dict = photonEventData.Parameters;
					// The reason is unboxed as a byte first and then converted to CloseReason.
					CloseReason reason = (CloseReason)(byte)dict[(byte)ParameterKey.eCloseReason];
					string tips = (string)dict[(byte)ParameterKey.eCloseExtraData];
					HandleKickClient(reason, tips);
				}
				break;
				default:
					Log.Log.e("Unknown event code {0}", opCode);
					break;
			}
			
		}
		
		void ExitGames.Client.Photon.IPhotonPeerListener.OnOperationResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
		{
			OperationCode opCode = (OperationCode)operationResponse.OperationCode;
			// Only the acknowledge response is handled; responses to any other operation are
			// ignored.
			switch (opCode)
			{
			case OperationCode.CLIENT_ACKNOWLEDGE:
				{
					HandleAcknoledgeResponse(operationResponse.ReturnCode, (Dictionary<byte, object>)operationResponse.Parameters);
				}
				break;
			}
		}
		
		void ExitGames.Client.Photon.IPhotonPeerListener.OnStatusChanged(ExitGames.Client.Photon.StatusCode statusCode)
		{
			mUser.PeerStatusCallback(statusCode);
		}
		
	    public bool Connected
		{
	        get { return mPeer != null && mPeer.PeerState == ExitGames.Client.Photon.PeerStateValue.Connected; }
	    }
		
		public bool Connecting
		{
	        get { return mPeer != null && mPeer.PeerState == ExitGames.Client.Photon.PeerStateValue.Connecting; }
	    }

	    public void Service()
		{
			// There is nothing to pump without a peer or once it has disconnected.
			if (mPeer == null || mPeer.PeerState == ExitGames.Client.Photon.PeerStateValue.Disconnected)
				return;
			if (mPeer.PeerState == ExitGames.Client.Photon.PeerStateValue.Connecting)
			{	
				// While connecting, the deadline set in Connect bounds the wait. On expiry the
				// peer is dropped and the user receives a synthesized TimeoutDisconnect.
				if (UnixTime.UnixTimeMsNow() >= mConnectingStateETA)
				{
					Log.Log.w("Connecting timeout! Peer not connected!");
					// CloseConnection nulls mPeer, so returning before mPeer.Service is required.
					CloseConnection();
					mUser.PeerStatusCallback(ExitGames.Client.Photon.StatusCode.TimeoutDisconnect);
					return;
				}
	
			}
			else
			{
				int ticks = ExitGames.Client.Photon.SupportClass.GetTickCount();
				// A zero timestamp means nothing has been received yet and skips the check.
				// Otherwise, a gap larger than DisconnectTimeout counts as a dead link; for
				// example, a timeout of 10000, a last receive at 5000 and ticks at 15001 trigger
				// it.
				if(this.mPeer.TimestampOfLastSocketReceive != 0 && ticks-this.mPeer.TimestampOfLastSocketReceive > this.mPeer.DisconnectTimeout)
				{
					CloseConnection();
					mUser.PeerStatusCallback(ExitGames.Client.Photon.StatusCode.TimeoutDisconnect);
					return;
				}
			}
		    mPeer.Service();
	    }

	    public void SendData(byte[] data)
	    {
			// Data sent while not connected is dropped without notice.
			if (Connected == true)
			{	
	        	SendOperation(OperationCode.RCALL, data);
			}
	    }

	    public void CloseConnection()
	    {			
	        DisconnectInternal();
	    }
		
		private bool SendOperation(OperationCode opCode, byte[] data)
		{
			// The payload sits in the shared dictionary only around the send and is cleared
			// afterwards, so the buffer is not kept referenced.
			mData[(byte)ParameterKey.eRCallData] = data;
			bool state = SendOperation(opCode, mData);
			mData[(byte)ParameterKey.eRCallData] = null;
			return state;
		}
		
		private bool SendOperation(OperationCode code, Dictionary<byte, object> data)
	    {
	        return mPeer.OpCustom((byte)code, data, mRealibility);
	    }

	    private void DisconnectInternal()
	    {
	        // Disconnect is attempted only on a connected or connecting peer, and any exception it
	        // throws is logged, not propagated. The fields below are reset in every case.
	        if (Connected || Connecting)
	        {
				try
				{
					mPeer.Disconnect();
				}
				catch(Exception e)
				{
					Log.Log.wtf(e);
				}
	        }
	        // Once the peer is gone, Connected and Connecting report false, the round-trip
	        // properties report 0 and Service does nothing.
	        mPeer = null;
			mAcknowledgeCallback = null;
			mConnectingStateETA = 0;
	    }

		private void HandleKickClient(CloseReason reason, string data)
		{
			Log.Log.e("Got close reason - {0}", reason);
			mUser.ReasonedDisconnect(reason, data);
		}
		
		private void HandleAcknoledgeResponse(int returnCode, Dictionary<byte, object> returnValues)
		{
			Log.Log.d("Handle Acknoledge. Ret code {0}", returnCode);
			// A non-zero return code is handled as a kick with BAD_CLIENT_ACKNOWLEDGE, and the
			// stored callback is discarded without being passed on.
			if (returnCode != 0)
			{
				mAcknowledgeCallback = null;
				HandleKickClient(CloseReason.BAD_CLIENT_ACKNOWLEDGE, string.Empty);
				return;
			}
			
			// On success the callback goes to the user, which decides when to run it. It is then
			// cleared, so a repeated response passes null.
			mUser.OnAcknowledeResponse(mAcknowledgeCallback);
			mAcknowledgeCallback = null;
			
			return;
		}
    }
}
