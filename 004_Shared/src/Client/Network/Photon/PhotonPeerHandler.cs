/*
 * Wraps a PhotonPeer for one connection attempt. It acts as the peer's listener and forwards every
 * callback to the owning endpoint until ToOblivion detaches it; after that, callbacks from the
 * abandoned peer are dropped. It also turns stress settings into Photon network simulation, sends
 * RCALL payloads as custom operations, and derives ping and traffic figures from the peer.
 */
namespace Client.Network.Photon
{
    using System.Collections.Generic;

    using ExitGames.Client.Photon;

    using global::Network.Core;
    using global::Network.Core.Operations;

#pragma warning disable 0420

    internal class PhotonPeerHandler : IPhotonPeerListener
    {
        private readonly PhotonPeer mPeer;

        /// <summary>
        /// Null after ToOblivion; each callback checks it before forwarding.
        /// </summary>
        private volatile IPhotonPeerListener mListener;

        /// <summary>
        /// True only for UDP; it is passed as the reliable flag of every custom operation.
        /// </summary>
        private readonly bool mRealibility;
        
        /// <summary>
        /// A single reusable parameter dictionary, whose DATA key is added once in the constructor.
        /// </summary>
        private readonly Dictionary<byte, object> mData = new Dictionary<byte, object>();

        public PhotonPeerHandler(IPhotonPeerListener listener, ConnectionProtocol protocol, int disconnectTimeout)
        {
            mData.Add((byte)RCallKeyCode.DATA, null);
            mListener = listener;
            mRealibility = protocol == ConnectionProtocol.Udp;
            // WarningSize is the queue length at which Photon raises the Queue*Warning statuses,
            // which the endpoint ignores. DisconnectTimeout comes from the endpoint settings.
            mPeer = new PhotonPeer(this, protocol)
                        {
                            WarningSize = 1000,
                            DisconnectTimeout = disconnectTimeout
                        };
        }

        #region photon peer callback implementation
        
        void IPhotonPeerListener.DebugReturn(DebugLevel level, string message)
        {
            if (mListener != null)
            {
                mListener.DebugReturn(level, message);
            }
        }

        void IPhotonPeerListener.OnEvent(EventData eventData)
        {
            if (mListener != null)
            {
                mListener.OnEvent(eventData);
            }
        }

        void IPhotonPeerListener.OnOperationResponse(OperationResponse operationResponse)
        {
           if (mListener != null)
            {
                mListener.OnOperationResponse(operationResponse);
            }
        }

        void IPhotonPeerListener.OnStatusChanged(StatusCode statusCode)
        {
           if (mListener != null)
            {
                mListener.OnStatusChanged(statusCode);
            }
        }

        #endregion

        #region public methods

        public void SetStressTest(StressSettings settings)
        {
            // Maps each direction's jitter, lag and loss onto Photon's simulation settings, which
            // only take effect while StressTestMode is on.
            mPeer.NetworkSimulationSettings.IncomingJitter = settings.JitterIn;
            mPeer.NetworkSimulationSettings.IncomingLag = settings.LagIn;
            mPeer.NetworkSimulationSettings.IncomingLossPercentage = settings.LossPctIn;
            mPeer.NetworkSimulationSettings.OutgoingJitter = settings.JitterOut;
            mPeer.NetworkSimulationSettings.OutgoingLag = settings.LagOut;
            mPeer.NetworkSimulationSettings.OutgoingLossPercentage = settings.LossPctOut;
        }

        public bool StressTestMode
        {
            get { return mPeer.IsSimulationEnabled; }
            set
            {
                mPeer.IsSimulationEnabled = value;
            }
        }

        public EndpointStatistic Statistic
        {
            get
            {
                // Builds a new snapshot on every read.
                return new EndpointStatistic  {
                    BytesIn = mPeer.BytesIn, 
                    BytesOut = mPeer.BytesOut, 
                    ConnectionTime = mPeer.ConnectionTime 
                };
            }
        }

        public bool Open(string serverAddress, string appID, object data)
        {
            return mPeer.Connect(serverAddress, appID, data);
        }
        
        public void ToOblivion()
        {
            // After this, the peer's callbacks reach nobody, so a later disconnect cannot report
            // back to the endpoint.
            mListener = null;
        }

        public void Disconnect()
        {
            mPeer.Disconnect();
        }

        public void Service()
        {
            mPeer.Service();
        }
        
        public bool SendOperation(OperationCode opCode, MessageData messageData)
        {
            // The shared dictionary is filled, sent and then cleared so it does not keep the
            // payload alive; because the dictionary is shared, calls must not overlap.
            mData[(byte)RCallKeyCode.DATA] = messageData.GetData(10);
            var res = SendOperation(opCode, mData);
            mData[(byte)RCallKeyCode.DATA] = null;
            return res;
        }
        
        #endregion

        #region private methods
        
        private bool SendOperation(OperationCode code, Dictionary<byte, object> data)
        {
            return mPeer.OpCustom((byte)code, data, mRealibility);
        }

        #endregion

        #region public properties

        public PeerStateValue PeerState 
        {
            get { return mPeer.PeerState; }
        }
        
        public int Ping
        {
            get
            {
                return mPeer.RoundTripTime;
            }
        }

        // calculates "real" ping based on time when data was received from socket
        public int Ping2
        {
            get
            {
                int res = 0;
                int curTimeTick = SupportClass.GetTickCount();
                if (curTimeTick != 0 && mPeer.TimestampOfLastSocketReceive != 0)
                {
                    // Example: with an RTT of 80 and a last receive 300 ms ago, the result is 300,
                    // so a silent link shows its silence as ping.
                    res = System.Math.Max(mPeer.RoundTripTime, curTimeTick - mPeer.TimestampOfLastSocketReceive);
                }
                else if (mPeer.PeerState == PeerStateValue.Connected)
                {
                    // Without timestamps, a connected peer reports plain RTT; otherwise the result
                    // stays 0.
                    res= mPeer.RoundTripTime;
                }
                return res;
            }
        }

        public int TimestampOfLastSocketReceive { get { return mPeer.TimestampOfLastSocketReceive; } }

        #endregion
    }
}
