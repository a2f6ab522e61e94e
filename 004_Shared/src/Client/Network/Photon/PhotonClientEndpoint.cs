/*
 * Drives one client connection to a game server through a PhotonPeerHandler and reports its
 * lifecycle to an IClientEndPointListener. OpenConnection prefers UDP when the server lists a UDP
 * port and keeps TCP as a single fallback, which is tried when connecting times out or fails. The
 * caller must pump Service regularly. Service delivers pending state changes, enforces the connect
 * deadline and the receive-silence timeout, and then lets the peer dispatch Photon callbacks into
 * OnEvent and OnStatusChanged. State changes are marked in mStateChanged and reported by
 * NotifyStateChanged, together with the DisconnectExtraData that records why the connection ended.
 */
namespace Client.Network.Photon
{
    using ExitGames.Client.Photon;
    
    using global::Network.Core;
    using global::Network.Core.Operations;
    
    using Shared;

    using StatusCode = ExitGames.Client.Photon.StatusCode;
    using CloseReason = global::Network.Core.CloseReason;

    public class PhotonClientEndPoint : IPhotonPeerListener, IEndPoint, IClientEndPoint
    {
        /// <summary>
        /// A new handler is created for every connection attempt; the field is null before the
        /// first attempt and after a disconnect into oblivion.
        /// </summary>
        private PhotonPeerHandler mPeer;

        private string mServerAddress;
        
        private readonly IClientEndPointListener mUser;
        
        private readonly EndPointSettings mSettings;

        /// <summary>
        /// Unix-millisecond deadline for the Connecting state; ConnectInternal sets it from
        /// connectTimeout and DisconnectInternal resets it to 0.
        /// </summary>
        private long mConnectingStateEta;

        private ConnectionProtocol mCurrentProtocol;

        /// <summary>
        /// Protocol for the one fallback attempt; it equals mCurrentProtocol when no fallback is
        /// left.
        /// </summary>
        private ConnectionProtocol mNextProtocol;

        private ushort mCurrentPort; 

        /// <summary>
        /// Becomes true once any attempt reaches Connect; it stops further fallback and picks
        /// CONNECTION_TIMEOUT over SERVER_SHUTDOWN when connecting later fails.
        /// </summary>
        private bool mCurrentProtoOk;

        private ServerInfo mCnnServerInfo;

        /// <summary>
        /// Login payload built once per OpenConnection and reused by the fallback attempt; null
        /// when no acknowledgement was requested.
        /// </summary>
        private object mAcknowledgeData;

        /// <summary>
        /// Reason handed to the listener with the next state change.
        /// </summary>
        private DisconnectExtraData mDisconnectData;

        private bool mStressTestMode;

        private StressSettings mStressSettings;

        public PhotonClientEndPoint(IClientEndPointListener stateUser, EndPointSettings settings)
        {
            mUser = stateUser;
            mSettings = settings;
        }

        StressSettings IClientEndPoint.StressTestSettings
        {
            get
            {
                return mStressSettings;
            }

            set
            {
                // The settings are stored even when there is no peer, so ConnectInternal can copy
                // them onto the next peer it creates.
                mStressSettings = value;
                var peer = mPeer;
                if (peer != null)
                {
                    peer.SetStressTest(mStressSettings);
                }
            }
        }

        bool IClientEndPoint.StressTestMode
        {
            get
            {
                return mStressTestMode;
            }

            set
            {
                // The flag likewise survives reconnects, because ConnectInternal copies it onto
                // each new peer.
                mStressTestMode = value;
                var peer = mPeer;
                if (peer != null)
                {
                    peer.StressTestMode = mStressTestMode;
                }
            }
        }

        int IClientEndPoint.Ping
        {
            get
            {
                // Returns 0 when there is no peer.
                return mPeer == null ? 0 : mPeer.Ping;
            }
        }

        int IClientEndPoint.Ping2
        {
            get
            {
                if (mPeer == null)
                {
                    // -1 separates "no peer" from the handler's 0, which means nothing has been
                    // measured yet.
                    return -1;
                }

                return mPeer.Ping2;
            }
        }

        bool IClientEndPoint.OpenConnection(ServerInfo server, long playerId, bool sendAcknowledge)
        {
            // Reset so this new attempt is judged afresh. The order matters: InitProtocols reads
            // mCnnServerInfo, and SelectPort needs the protocol that InitProtocols chose.
            mCurrentProtoOk = false;
            mCnnServerInfo = server;
            InitProtocols();
            SelectPort();
            mAcknowledgeData = sendAcknowledge ? ConstructAcknowledgeData(playerId, server.ServerKey) : null;
            // The address is formatted as "host:port" from the chosen port, and the server name is
            // passed as the app id.
            return ConnectInternal(server.ServerHost + ":" + mCurrentPort, server.ServerName, mCurrentProtocol, mAcknowledgeData);
        }

        string IClientEndPoint.Protocol
        {
            get
            {
                return mCurrentProtocol.ToString();
            }
        }

        string IEndPoint.RemoteHost
        {
            get 
            {
                return mServerAddress;
            }
        }

        EndpointStatistic IEndPoint.Statistics
        {
            get
            {
                var peer = mPeer;
                if (peer == null)
                {
                    // Without a peer, zeroed statistics are returned rather than null.
                    return new EndpointStatistic();
                }

                return peer.Statistic;
            }
        }

        void IClientEndPoint.Service()
        {
            // Runs first, so changes raised by callbacks during the previous Service call reach
            // the listener on this pump.
            NotifyStateChanged();
            if (mState == EndPointState.Connecting && UnixTime.IsExpiredTimeMs(mConnectingStateEta))
            {
                Log.w("Connecting timeout! Peer not connected on {0}", mServerAddress);
                HandleConnectingTimeOut();
            }
            else
            {
                if (mPeer != null)
                {
                    int curTimeTick = SupportClass.GetTickCount();
                    // A zero tick count or zero timestamp means there is nothing to measure yet,
                    // so the silence check is skipped. Example: with disconnectTimeout 10000, a
                    // last receive at tick 50000 and a current tick of 61000, 11000 > 10000, so
                    // the peer is abandoned with CONNECTION_TIMEOUT and not serviced.
                    if (curTimeTick != 0 && mPeer.TimestampOfLastSocketReceive != 0)
                    {
                        if (curTimeTick - mPeer.TimestampOfLastSocketReceive > mSettings.disconnectTimeout)
                        {
                            mDisconnectData = new DisconnectExtraData(CloseReason.CONNECTION_TIMEOUT, string.Empty);
                            DisconnectInternal(true);
                            return;
                        }
                    }

                    // Photon's Service sends queued commands and dispatches incoming ones; this is
                    // where OnEvent and OnStatusChanged run.
                    mPeer.Service();
                }
            }

        }

        void IEndPoint.SendData(MessageData messageData)
        {
            // Messages sent outside Connected are dropped without notice, and a failed send is
            // only logged.
            if (State == EndPointState.Connected)
            {
                var result = mPeer.SendOperation(OperationCode.RCALL, messageData);
                if (!result)
                {
                    Log.e("Sending MessageData failed!");
                }
            }
        }

        void IEndPoint.CloseConnection()
        {
            // A close by the client abandons the peer at once, so the listener sees Disconnected
            // on the next Service without waiting for Photon.
            mDisconnectData = new DisconnectExtraData(CloseReason.DISCONNECT_BY_CLIENT, string.Empty);
            DisconnectInternal(true);
        }

        void IPhotonPeerListener.DebugReturn(DebugLevel level, string message)
        {
            switch (level)
            {
                case DebugLevel.ERROR:
                    Log.e(message);
                    break;
                case DebugLevel.WARNING:
                    Log.w(message);
                    break;
                default:
                    Log.d(message);
                    break;
            }
        }

        void IPhotonPeerListener.OnEvent(EventData photonEventData)
        {
            switch ((OperationCode)photonEventData.Code)
            {
                case OperationCode.RCALL:
                    var parameters = photonEventData.Parameters;
                    // The event carries its payload as a byte array under the DATA key.
                    var receivedData = (byte[])parameters[(byte)RCallKeyCode.DATA];
                    var messageData = new MessageData(receivedData);
                    mUser.OnRCall(messageData);
                    break;
                case OperationCode.CLOSE_CONNECTION:
                    var closeData = photonEventData.Parameters;
                    // The boxed value is a byte, so it is unboxed as byte before the conversion to
                    // CloseReason.
                    var reason = (CloseReason)(byte)closeData[(byte)CloseConnectionKeyCodes.CLOSE_REASON];
                    var userData = (string)closeData[(byte)CloseConnectionKeyCodes.CLOSE_DATA];
                    HandleKickClient(reason, userData);
                    break;
                default:
                    Log.e("Unknown event code {0}", (OperationCode)photonEventData.Code);
                    break;
            }
        }
        
        void IPhotonPeerListener.OnOperationResponse(OperationResponse operationResponse)
        {
            DBG.Diagnostics.Assert(false, "We do not use OperationResponses in a project!");
        }

        void IPhotonPeerListener.OnStatusChanged(StatusCode statusCode)
        {
            Log.i("Peer to {0} status->{1}", mServerAddress, statusCode);
            var CurEndpointState = State;
            switch (statusCode)
            {
                // Connect is reported immediately and returns early. It marks the protocol as
                // working, so later failures are not retried on the fallback.
                case StatusCode.Connect:
                    mState = EndPointState.Connected;
                    mCurrentProtoOk = true;
                    mStateChanged = true;
                    NotifyStateChanged();
                    return;
                case StatusCode.Disconnect:
                    // Photon's own Disconnect completes a DisconnectInternal(false) that left the
                    // state at Disconnecting; the check at the end queues the notification.
                    mState = EndPointState.Disconnected;
                    break;
                case StatusCode.ExceptionOnConnect:
                case StatusCode.InternalReceiveException:
                case StatusCode.DisconnectByServer:
                case StatusCode.DisconnectByServerUserLimit:
                case StatusCode.DisconnectByServerLogic:
                {
                    // Failures while connecting go to the fallback logic; failures after
                    // connecting end the connection.
                    if (State == EndPointState.Connecting)
                    {
                        HandleConnectingTimeOut();
                    }
                    else
                    {
                        mDisconnectData = new DisconnectExtraData(CloseReason.UNSPECIFIED_ERROR, string.Empty);
                        DisconnectInternal(false);
                    }
                }
                    break;
                case StatusCode.TimeoutDisconnect:
                    mDisconnectData = new DisconnectExtraData(CloseReason.CONNECTION_TIMEOUT, string.Empty);
                    DisconnectInternal(false);
                    break;
                case StatusCode.Exception:
                    mDisconnectData = new DisconnectExtraData(CloseReason.SERVER_SHUTDOWN, string.Empty);
                    DisconnectInternal(false);
                    break;
                case StatusCode.SecurityExceptionOnConnect:
                case StatusCode.EncryptionFailedToEstablish:
                    mDisconnectData = new DisconnectExtraData(CloseReason.UNSPECIFIED_ERROR, string.Empty);
                    DisconnectInternal(false);
                    break;
                // Queue warnings are ignored and change no state.
                case StatusCode.QueueOutgoingUnreliableWarning:
                case StatusCode.QueueOutgoingAcksWarning:
                case StatusCode.QueueIncomingReliableWarning:
                case StatusCode.QueueIncomingUnreliableWarning:
                case StatusCode.QueueSentWarning:
                    break;
                default:
                    // Any other status ends the connection as FORCE_MAJOR.
                    mDisconnectData = new DisconnectExtraData(CloseReason.FORCE_MAJOR, string.Empty);
                    DisconnectInternal(false);
                    break;
            }
            //Если старое состояние и новое, установленое выше, различаются, то поместить в очередь уведомление об изменении.
            if(CurEndpointState != State)
                mStateChanged = true;
        }
        
        private bool ConnectInternal(string serverAddress, string appID, ConnectionProtocol protocolType, object data)
        {
            // A connection already in progress is abandoned first, so its peer can no longer call
            // back into this endpoint. This is also how a fallback retry discards the failed
            // attempt.
            if (State != EndPointState.Unconnected && State != EndPointState.Undefined)
            {
                DisconnectInternal(true);
            }

            // Each attempt gets a fresh peer, and the stored stress settings and mode are copied
            // onto it before Open.
            mPeer = new PhotonPeerHandler(this, protocolType, mSettings.disconnectTimeout );
            mPeer.SetStressTest(mStressSettings);
            mPeer.StressTestMode = mStressTestMode;
            mConnectingStateEta = UnixTime.FutureUnixTimeMs(mSettings.connectTimeout);

            Log.i("ConnectInternal to {0} with protocol {1}", serverAddress, protocolType);

            var res = mPeer.Open(serverAddress, appID, data);
            // On failure, the state and mServerAddress keep their old values and false is
            // returned.
            if (res)
            {
                mServerAddress = serverAddress;
                mState = EndPointState.Connecting;
            }

            return res;
        }

        private static object ConstructAcknowledgeData(long playerId, string secretKey)
        {
            // Sent as connect custom data: the player id, the token (empty when null) and a fixed
            // client version string.
            var data = new System.Collections.Generic.Dictionary<byte, object>();
            data.Add((byte)LoginKeyCodes.PLAYER_ID, playerId);
            data.Add((byte)LoginKeyCodes.TOKEN, secretKey ?? string.Empty);
            data.Add((byte)LoginKeyCodes.CLIENT_VERSION, "2ac885d11cd3eaa59b2ef365365c2825");
            return data;
        }

        #region Implementation of IEndPoint

        public EndPointState State
        {
            get
            {
                return mState;
            }
        }
        #endregion
        #region Private functions
        private void NotifyStateChanged()
        {
            if (mStateChanged)
            {
                if (mUser != null)
                {
                    mUser.OnStateChanged(mState, mDisconnectData);
                }

                // the user could have kicked off another connection in user code <- in NewState handler
                // at this point we don't want to clear his state because the connection is active now
                if (mState == EndPointState.Unconnected || mState == EndPointState.Disconnected)
                {
                    // clear internal state in this case
                    mPeer = null;
                    mDisconnectData = null;
                }

                mStateChanged = false;
            }
        }

        private void DisconnectInternal(bool toOblivion)
        {
            // Only an active or pending connection needs its peer shut down; in any other state
            // the state simply becomes Disconnected.
            if (State == EndPointState.Connected || State == EndPointState.Connecting)
            {
                if (State != EndPointState.Disconnecting)
                {
                    try
                    {
                        mState = EndPointState.Disconnecting;

                        // ToOblivion detaches this endpoint before Disconnect, so Photon's
                        // resulting callbacks are dropped. The state is therefore finished here
                        // instead of in OnStatusChanged.
                        if (toOblivion)
                        {
                            mPeer.ToOblivion();
                        }

                        mPeer.Disconnect();

                        // Without toOblivion, the state stays Disconnecting until Photon reports
                        // Disconnect.
                        if (toOblivion)
                        {
                            mState = EndPointState.Disconnected;
                            mStateChanged = true;
                            mPeer = null;
                        }

                    }
                    catch (System.Exception e)
                    {
                        Log.wtf(e);
                    }
                }
            }
            else
            {
                mState = EndPointState.Disconnected;
            }
            
            // Clearing the deadline keeps Service from timing out again.
            mConnectingStateEta = 0;
        }

        private void HandleKickClient(CloseReason reason, string data)
        {
            Log.e("Got close reason - {0}", reason);
            // The server's reason and text are kept for the listener.
            mDisconnectData = new DisconnectExtraData(reason, data);
            DisconnectInternal(false);
        }

        private void InitProtocols()
        {
            // UDP is preferred. Example: UdpPort 0 and TcpPort 4000 give Tcp with no fallback,
            // while two positive ports give Udp first and Tcp next. If neither port is positive,
            // both fields keep their earlier values.
            if (mCnnServerInfo.UdpPort > 0)
            {
                mCurrentProtocol = ConnectionProtocol.Udp;
                mNextProtocol = mCnnServerInfo.TcpPort > 0 ? ConnectionProtocol.Tcp : ConnectionProtocol.Udp;
            }
            else if (mCnnServerInfo.TcpPort > 0)
            {
                mCurrentProtocol = ConnectionProtocol.Tcp;
                mNextProtocol = mCnnServerInfo.UdpPort > 0 ? ConnectionProtocol.Udp : ConnectionProtocol.Tcp;
            }
        }

        private void SelectPort()
        {
            if (mCurrentProtocol == ConnectionProtocol.Tcp)
            {
                mCurrentPort = mCnnServerInfo.TcpPort;
            }
            else if (mCurrentProtocol == ConnectionProtocol.Udp)
            {
                mCurrentPort = mCnnServerInfo.UdpPort;
            }
            else
            {
                Log.e("Port cant be selected! Abnormal situation!");
            }
        }

        private bool NextProtocolRetry()
        {
            // Allows one switch only: afterwards the two protocols are equal, so the next call
            // returns false.
            if (mCurrentProtocol != mNextProtocol)
            {
                mCurrentProtocol = mNextProtocol;
                SelectPort();
                return ConnectInternal(mCnnServerInfo.ServerHost + ":" + mCurrentPort, mCnnServerInfo.ServerName,
                                       mCurrentProtocol, mAcknowledgeData);
            }

            return false;
        }

        private void HandleConnectingTimeOut()
        {
            // Retries only if no attempt has ever connected. Otherwise, or when no fallback is
            // left, it disconnects with CONNECTION_TIMEOUT if a protocol had worked, or
            // SERVER_SHUTDOWN if none had.
            if (mCurrentProtoOk || !NextProtocolRetry())
            {
                mDisconnectData = new DisconnectExtraData(mCurrentProtoOk ? CloseReason.CONNECTION_TIMEOUT : CloseReason.SERVER_SHUTDOWN, string.Empty);
                DisconnectInternal(false);
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Set from Photon callbacks and DisconnectInternal, and cleared by NotifyStateChanged
        /// after the listener is called.
        /// </summary>
        private volatile bool mStateChanged;
        private EndPointState mState;
        #endregion
    }
}
