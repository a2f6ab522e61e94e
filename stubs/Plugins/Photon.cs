/*
 * Stand-in for the Photon client SDK (the realtime .NET client library, namespace
 * ExitGames.Client.Photon). It is not that library: it holds only the types and members that
 * this project's code calls, written from how those callers use them, and it talks to this
 * project's stand-in servers (stubs/Servers/Transport) over its own wire format.
 *
 * Behaviour the callers rely on:
 *  - PhotonPeer.Connect starts a connection in the background and returns true at once; every
 *    callback (OnStatusChanged, OnEvent, OnOperationResponse, DebugReturn) is queued and delivered
 *    only from inside Service(), on the thread that calls it. Operations are sent at once (through
 *    the network simulation when it is on), incoming data is handled in Service().
 *  - Statuses raised: Connect (server acknowledged the connect); Disconnect (always the last
 *    status of a connection, after Disconnect() or after any status that ends it);
 *    TimeoutDisconnect (no acknowledgement of the connect within DisconnectTimeout, no data for
 *    DisconnectTimeout while connected, or a reliable UDP datagram unacknowledged that long);
 *    ExceptionOnConnect (name resolution or TCP connect failed, or the server closed before
 *    acknowledging); DisconnectByServer / DisconnectByServerUserLimit / DisconnectByServerLogic
 *    (the server's Disconnect message, or DisconnectByServer for a TCP close without one);
 *    InternalReceiveException (a receive error or malformed TCP data); Exception (a send
 *    failed); QueueSentWarning (more than WarningSize reliable UDP datagrams await
 *    acknowledgement). The other StatusCode members exist for the callers' switches only.
 *  - While connected the peer pings the server every second; the pongs give RoundTripTime
 *    (over UDP acknowledgements do too) and keep TimestampOfLastSocketReceive fresh, which the
 *    background receive thread stamps with SupportClass.GetTickCount() on every socket read
 *    (so a caller that pumps Service() late sees no false silence); under network simulation
 *    it is stamped instead with the simulated arrival time of what Service() takes in.
 *  - Network simulation (IsSimulationEnabled with NetworkSimulationSettings): every outgoing
 *    and incoming datagram (UDP) or frame (TCP) is delayed by lag plus a random jitter in
 *    [-jitter, +jitter] and, over UDP only, dropped with the loss percentage (the reliability
 *    layer then resends). Over TCP nothing is dropped and frames keep their order.
 *
 * Wire format (details and the value encoding in Wire.cs):
 *  - A message is: byte type (1 Connect, 2 ConnectAck, 3 Disconnect, 4 OperationRequest,
 *    5 OperationResponse, 6 Event, 7 Ping, 8 Pong) and its fields; parameters are
 *    Dictionary<byte,object> whose values may be null, byte, bool, short, int, long, float,
 *    double, string, byte[], int[], long[], string[], object[] or a nested Dictionary<byte,object>.
 *  - TCP: frames of an int32 little-endian length and one message.
 *  - UDP: datagrams with a 9-byte header (kind: unreliable/reliable/reliable piece/ack, uint32
 *    session, uint32 sequence); reliable ones are acknowledged (an ack also carries the
 *    receiver's next expected sequence), resent and delivered in order, once each.
 *    The Connect message is reliable datagram 1 of a new random session.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using Plugins.Wire;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte
    {
        Udp = 0,
        Tcp = 1,
    }

    public enum DebugLevel : byte
    {
        OFF = 0,
        ERROR = 1,
        WARNING = 2,
        INFO = 3,
        ALL = 4,
    }

    public enum PeerStateValue : byte
    {
        Disconnected = 0,
        Connecting = 1,
        Connected = 2,
        Disconnecting = 3,
    }

    public enum StatusCode
    {
        Connect = 1,
        Disconnect,
        Exception,
        ExceptionOnConnect,
        SecurityExceptionOnConnect,
        InternalReceiveException,
        TimeoutDisconnect,
        DisconnectByServer,
        DisconnectByServerUserLimit,
        DisconnectByServerLogic,
        EncryptionFailedToEstablish,
        QueueOutgoingUnreliableWarning,
        QueueOutgoingAcksWarning,
        QueueIncomingReliableWarning,
        QueueIncomingUnreliableWarning,
        QueueSentWarning,
    }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);

        void OnOperationResponse(OperationResponse operationResponse);

        void OnStatusChanged(StatusCode statusCode);

        void OnEvent(EventData eventData);
    }

    public class EventData
    {
        public byte Code { get; set; }

        public Dictionary<byte, object> Parameters { get; set; }

        /// <summary>The parameter under key, or null when there is none.</summary>
        public object this[byte key]
        {
            get
            {
                object value;
                return Parameters != null && Parameters.TryGetValue(key, out value) ? value : null;
            }
        }

        public override string ToString()
        {
            return "Event " + Code;
        }
    }

    public class OperationResponse
    {
        public byte OperationCode { get; set; }

        public short ReturnCode { get; set; }

        public string DebugMessage { get; set; }

        public Dictionary<byte, object> Parameters { get; set; }

        /// <summary>The parameter under key, or null when there is none.</summary>
        public object this[byte key]
        {
            get
            {
                object value;
                return Parameters != null && Parameters.TryGetValue(key, out value) ? value : null;
            }
        }

        public override string ToString()
        {
            return "OperationResponse " + OperationCode + ": ReturnCode: " + ReturnCode;
        }
    }

    /// <summary>Simulated network conditions, applied while PhotonPeer.IsSimulationEnabled is on. Times in milliseconds.</summary>
    public class NetworkSimulationSet
    {
        public int OutgoingLag { get; set; }

        public int OutgoingJitter { get; set; }

        public int OutgoingLossPercentage { get; set; }

        public int IncomingLag { get; set; }

        public int IncomingJitter { get; set; }

        public int IncomingLossPercentage { get; set; }

        public override string ToString()
        {
            return string.Format("out {0}ms ±{1} {2}% | in {3}ms ±{4} {5}%", OutgoingLag, OutgoingJitter, OutgoingLossPercentage,
                IncomingLag, IncomingJitter, IncomingLossPercentage);
        }
    }

    public static class SupportClass
    {
        /// <summary>Milliseconds from an arbitrary start; wraps around, so only differences count.</summary>
        public static int GetTickCount()
        {
            return Environment.TickCount;
        }
    }

    public class PhotonPeer
    {
        private const int PingInterval = 1000;

        private readonly IPhotonPeerListener mListener;
        private readonly ConnectionProtocol mProtocol;
        private readonly NetworkSimulationSet mSimulation = new NetworkSimulationSet();
        private readonly Random mRandom = new Random();
        private readonly Queue<Action> mCallbacks = new Queue<Action>();
        private readonly List<Scheduled> mOutgoingDelayed = new List<Scheduled>();
        private readonly List<Scheduled> mIncomingDelayed = new List<Scheduled>();

        private PeerStateValue mState = PeerStateValue.Disconnected;
        private PeerSocket mSocket;
        private ReliableUdpChannel mChannel;
        private RttEstimator mRtt = new RttEstimator();
        private uint mSession;
        private bool mSocketReady;
        private bool mTerminated = true;
        private bool mSendFailed;
        private bool mQueueWarned;
        private string mServerAddress;
        private string mAppName;
        private object mCustomData;
        private int mConnectStarted;
        private int mConnectedAt;
        private int mLastPingSent;
        private int mLastOutDue;
        private int mLastInDue;

        private volatile bool mSimulationEnabled;
        private long mBytesIn;
        private long mBytesOut;
        private int mLastReceive;

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            mListener = listener;
            mProtocol = protocolType;
            WarningSize = 100;
            DisconnectTimeout = 10000;
        }

        #region properties

        /// <summary>Reliable UDP datagrams awaiting acknowledgement above which QueueSentWarning is raised.</summary>
        public int WarningSize { get; set; }

        /// <summary>Milliseconds without an answer after which the connection counts as lost.</summary>
        public int DisconnectTimeout { get; set; }

        public NetworkSimulationSet NetworkSimulationSettings
        {
            get { return mSimulation; }
        }

        public bool IsSimulationEnabled
        {
            get { return mSimulationEnabled; }
            set { mSimulationEnabled = value; }
        }

        /// <summary>Bytes read from the socket for the current or last connection, headers included.</summary>
        public long BytesIn
        {
            get { return Interlocked.Read(ref mBytesIn); }
        }

        /// <summary>Bytes written to the socket for the current or last connection, headers included.</summary>
        public long BytesOut
        {
            get { return Interlocked.Read(ref mBytesOut); }
        }

        /// <summary>Milliseconds since the server acknowledged the connect; 0 while not connected.</summary>
        public int ConnectionTime
        {
            get { return mState == PeerStateValue.Connected ? SupportClass.GetTickCount() - mConnectedAt : 0; }
        }

        public int RoundTripTime
        {
            get { return mRtt.RoundTripTime; }
        }

        public int RoundTripTimeVariance
        {
            get { return mRtt.Variance; }
        }

        /// <summary>
        /// SupportClass.GetTickCount() of the last socket read (under network simulation: of the last
        /// simulated arrival); 0 before the first of a connection.
        /// </summary>
        public int TimestampOfLastSocketReceive
        {
            get { return Volatile.Read(ref mLastReceive); }
        }

        public PeerStateValue PeerState
        {
            get { return mState; }
        }

        /// <summary>The address given to the last Connect.</summary>
        public string ServerAddress
        {
            get { return mServerAddress; }
        }

        #endregion

        #region public methods

        public bool Connect(string serverAddress, string appName)
        {
            return Connect(serverAddress, appName, null);
        }

        /// <summary>
        /// Starts connecting to "host:port" (IPv6 as "[addr]:port"); customData travels with the
        /// connect request. Returns false when the peer is not disconnected, the address cannot be
        /// parsed or the custom data cannot be encoded; the outcome otherwise comes as a status.
        /// </summary>
        public bool Connect(string serverAddress, string appName, object customData)
        {
            if (mState != PeerStateValue.Disconnected)
            {
                QueueDebug(DebugLevel.WARNING, "Connect() ignored: the peer is " + mState);
                return false;
            }

            string host;
            int port;
            if (!TryParseAddress(serverAddress, out host, out port))
            {
                QueueDebug(DebugLevel.ERROR, "Connect() failed: cannot parse the address '" + serverAddress + "'");
                return false;
            }

            try
            {
                WireCodec.Encode(WireMessage.Connect(appName, customData));
            }
            catch (NotSupportedException e)
            {
                QueueDebug(DebugLevel.ERROR, "Connect() failed: " + e.Message);
                return false;
            }

            mServerAddress = serverAddress;
            mAppName = appName;
            mCustomData = customData;
            mRtt = new RttEstimator();
            mChannel = null;
            mSocketReady = false;
            mTerminated = false;
            mSendFailed = false;
            mQueueWarned = false;
            mOutgoingDelayed.Clear();
            mIncomingDelayed.Clear();
            Interlocked.Exchange(ref mBytesIn, 0);
            Interlocked.Exchange(ref mBytesOut, 0);
            Volatile.Write(ref mLastReceive, 0);
            do
            {
                mSession = (uint)mRandom.Next() ^ ((uint)mRandom.Next() << 1);
            }
            while (mSession == 0);

            mConnectStarted = SupportClass.GetTickCount();
            mLastInDue = mLastOutDue = mConnectStarted;
            mState = PeerStateValue.Connecting;
            mSocket = mProtocol == ConnectionProtocol.Tcp ? (PeerSocket)new TcpPeerSocket(this) : new UdpPeerSocket(this);
            mSocket.Start(host, port);
            return true;
        }

        /// <summary>
        /// Sends an operation request. Returns false when not connected or when a parameter has a
        /// type the wire does not carry. Over TCP every operation arrives (the flag changes nothing).
        /// </summary>
        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            if (mState != PeerStateValue.Connected || mTerminated)
            {
                QueueDebug(DebugLevel.ERROR, "OpCustom(" + customOpCode + ") not sent: the peer is " + mState);
                return false;
            }

            byte[] message;
            try
            {
                message = WireCodec.Encode(WireMessage.OperationRequest(customOpCode, customOpParameters));
            }
            catch (NotSupportedException e)
            {
                QueueDebug(DebugLevel.ERROR, "OpCustom(" + customOpCode + ") not sent: " + e.Message);
                return false;
            }

            SendEncoded(message, sendReliable);
            AfterSending();
            return true;
        }

        /// <summary>Handles what arrived, resends, pings, checks timeouts, then delivers the queued callbacks.</summary>
        public void Service()
        {
            if (mSocket != null)
            {
                int now = SupportClass.GetTickCount();
                PumpIncoming(now);
                if (mSocket != null)
                {
                    RunTimers(now);
                }

                if (mSocket != null)
                {
                    FlushOutgoing(now, false);
                    AfterSending();
                }
            }

            while (mCallbacks.Count > 0)
            {
                mCallbacks.Dequeue()();
            }
        }

        /// <summary>Tells the server and closes; the Disconnect status follows in Service().</summary>
        public void Disconnect()
        {
            if (mState == PeerStateValue.Disconnected || mTerminated)
            {
                return;
            }

            Terminate(null, true);
        }

        #endregion

        #region connection internals

        private struct Scheduled
        {
            public int Due;
            public byte[] Raw;
            public Inbound Item;
            public bool Simulated;
        }

        private static bool TryParseAddress(string address, out string host, out int port)
        {
            host = null;
            port = 0;
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }

            int colon = address.LastIndexOf(':');
            if (colon <= 0 || colon == address.Length - 1)
            {
                return false;
            }

            host = address.Substring(0, colon);
            if (host.StartsWith("[") && host.EndsWith("]"))
            {
                host = host.Substring(1, host.Length - 2);
            }

            return host.Length > 0 && int.TryParse(address.Substring(colon + 1), out port) && port > 0 && port < 65536;
        }

        private void QueueDebug(DebugLevel level, string message)
        {
            mCallbacks.Enqueue(() =>
            {
                if (mListener != null)
                {
                    mListener.DebugReturn(level, message);
                }
            });
        }

        private void QueueStatus(StatusCode code)
        {
            mCallbacks.Enqueue(() =>
            {
                if (mListener != null)
                {
                    mListener.OnStatusChanged(code);
                }
            });
        }

        private int SimulatedDelay(int lag, int jitter)
        {
            int delay = lag;
            if (jitter > 0)
            {
                delay += mRandom.Next(-jitter, jitter + 1);
            }

            return Math.Max(0, delay);
        }

        private bool SimulatedLoss(int percentage)
        {
            return percentage > 0 && mRandom.Next(100) < percentage;
        }

        private static void InsertByDue(List<Scheduled> list, Scheduled item)
        {
            int i = list.Count;
            while (i > 0 && list[i - 1].Due - item.Due > 0)
            {
                i--;
            }

            list.Insert(i, item);
        }

        // Socket threads report through these.
        internal void CountIn(int bytes)
        {
            Interlocked.Add(ref mBytesIn, bytes);
            if (!IsSimulationEnabled)
            {
                StampReceive(SupportClass.GetTickCount());
            }
        }

        private void StampReceive(int tick)
        {
            Volatile.Write(ref mLastReceive, tick == 0 ? 1 : tick);
        }

        internal void CountOut(int bytes)
        {
            Interlocked.Add(ref mBytesOut, bytes);
        }

        /// <summary>Encodes and sends one message; TCP frames it, UDP hands it to the reliability layer.</summary>
        private void SendMessage(WireMessage message, bool reliable)
        {
            SendEncoded(WireCodec.Encode(message), reliable);
        }

        private void SendEncoded(byte[] message, bool reliable)
        {
            if (mProtocol == ConnectionProtocol.Tcp)
            {
                SendRaw(TcpFraming.BuildFrame(message));
            }
            else if (mChannel != null)
            {
                mChannel.Send(message, reliable, SupportClass.GetTickCount(), SendRaw);
            }
        }

        /// <summary>Outgoing side of the network simulation: a datagram or frame goes now, later, or (UDP) never.</summary>
        private void SendRaw(byte[] raw)
        {
            int now = SupportClass.GetTickCount();
            bool tcp = mProtocol == ConnectionProtocol.Tcp;
            if (IsSimulationEnabled)
            {
                if (!tcp && SimulatedLoss(mSimulation.OutgoingLossPercentage))
                {
                    return;
                }

                int due = now + SimulatedDelay(mSimulation.OutgoingLag, mSimulation.OutgoingJitter);
                if (tcp && mLastOutDue - due > 0)
                {
                    due = mLastOutDue;
                }

                mLastOutDue = due;
                InsertByDue(mOutgoingDelayed, new Scheduled { Due = due, Raw = raw });
            }
            else if (mOutgoingDelayed.Count > 0 && tcp)
            {
                // Frames still held back by an earlier simulation go first.
                int due = mLastOutDue - now > 0 ? mLastOutDue : now;
                mLastOutDue = due;
                InsertByDue(mOutgoingDelayed, new Scheduled { Due = due, Raw = raw });
            }
            else
            {
                WriteSocket(raw);
            }
        }

        private void WriteSocket(byte[] raw)
        {
            var socket = mSocket;
            if (socket != null && !socket.Send(raw))
            {
                mSendFailed = true;
            }
        }

        private void FlushOutgoing(int now, bool all)
        {
            while (mOutgoingDelayed.Count > 0 && (all || mOutgoingDelayed[0].Due - now <= 0))
            {
                var item = mOutgoingDelayed[0];
                mOutgoingDelayed.RemoveAt(0);
                WriteSocket(item.Raw);
            }
        }

        private void AfterSending()
        {
            if (mSendFailed && !mTerminated)
            {
                mSendFailed = false;
                QueueDebug(DebugLevel.ERROR, "Sending to " + mServerAddress + " failed");
                Terminate(StatusCode.Exception, false);
            }
        }

        /// <summary>Takes what the socket thread received, passes it through the incoming simulation and handles what is due.</summary>
        private void PumpIncoming(int now)
        {
            var socket = mSocket;
            bool tcp = mProtocol == ConnectionProtocol.Tcp;
            Inbound item;
            while (socket.Inbox.TryDequeue(out item))
            {
                int due = item.Tick;
                bool simulated = IsSimulationEnabled && item.Kind == InboundKind.Data;
                if (simulated)
                {
                    if (!tcp && SimulatedLoss(mSimulation.IncomingLossPercentage))
                    {
                        continue;
                    }

                    due += SimulatedDelay(mSimulation.IncomingLag, mSimulation.IncomingJitter);
                }

                if (tcp || item.Kind != InboundKind.Data)
                {
                    // A stream keeps its order, and a close or error comes after the data before it.
                    if (mLastInDue - due > 0)
                    {
                        due = mLastInDue;
                    }

                    mLastInDue = due;
                }

                InsertByDue(mIncomingDelayed, new Scheduled { Due = due, Item = item, Simulated = simulated });
            }

            while (mSocket == socket && mIncomingDelayed.Count > 0 && mIncomingDelayed[0].Due - now <= 0)
            {
                var next = mIncomingDelayed[0];
                mIncomingDelayed.RemoveAt(0);
                if (next.Simulated)
                {
                    // Under simulation the receive counts at its simulated arrival.
                    StampReceive(next.Due);
                }

                HandleInbound(next.Item, now);
            }
        }

        private void HandleInbound(Inbound item, int now)
        {
            switch (item.Kind)
            {
                case InboundKind.Ready:
                    mSocketReady = true;
                    if (mProtocol == ConnectionProtocol.Udp)
                    {
                        mChannel = new ReliableUdpChannel(mSession, mRtt);
                    }

                    SendMessage(WireMessage.Connect(mAppName, mCustomData), true);
                    break;
                case InboundKind.Data:
                    if (mProtocol == ConnectionProtocol.Tcp)
                    {
                        WireMessage message;
                        try
                        {
                            message = WireCodec.Decode(item.Data, 0, item.Data.Length);
                        }
                        catch (InvalidDataException e)
                        {
                            QueueDebug(DebugLevel.ERROR, "Malformed data from " + mServerAddress + ": " + e.Message);
                            Terminate(StatusCode.InternalReceiveException, false);
                            return;
                        }

                        HandleMessage(message, now);
                    }
                    else if (mChannel != null)
                    {
                        DatagramKind kind;
                        uint session, sequence;
                        if (!ReliableUdpChannel.TryReadHeader(item.Data, item.Data.Length, out kind, out session, out sequence) || session != mSession)
                        {
                            return;
                        }

                        mChannel.Receive(item.Data, item.Data.Length, now, SendRaw, (body, reliable) =>
                        {
                            WireMessage message;
                            try
                            {
                                message = WireCodec.Decode(body, 0, body.Length);
                            }
                            catch (InvalidDataException e)
                            {
                                QueueDebug(DebugLevel.WARNING, "Malformed message from " + mServerAddress + " dropped: " + e.Message);
                                return;
                            }

                            HandleMessage(message, now);
                        });
                    }

                    break;
                case InboundKind.Closed:
                    Terminate(mState == PeerStateValue.Connecting ? StatusCode.ExceptionOnConnect : StatusCode.DisconnectByServer, false);
                    break;
                case InboundKind.Error:
                    QueueDebug(DebugLevel.ERROR, "Socket error with " + mServerAddress + ": " + item.Error.Message);
                    Terminate(mState == PeerStateValue.Connecting ? StatusCode.ExceptionOnConnect : StatusCode.InternalReceiveException, false);
                    break;
            }
        }

        private void HandleMessage(WireMessage message, int now)
        {
            if (mTerminated)
            {
                return;
            }

            switch (message.Type)
            {
                case MessageType.ConnectAck:
                    if (mState == PeerStateValue.Connecting)
                    {
                        mState = PeerStateValue.Connected;
                        mConnectedAt = now;
                        mLastPingSent = now - PingInterval;
                        QueueStatus(StatusCode.Connect);
                    }

                    break;
                case MessageType.Event:
                    if (mState == PeerStateValue.Connected)
                    {
                        var eventData = new EventData { Code = message.Code, Parameters = message.Parameters };
                        mCallbacks.Enqueue(() =>
                        {
                            if (mListener != null)
                            {
                                mListener.OnEvent(eventData);
                            }
                        });
                    }

                    break;
                case MessageType.OperationResponse:
                    if (mState == PeerStateValue.Connected)
                    {
                        var response = new OperationResponse
                        {
                            OperationCode = message.Code,
                            ReturnCode = message.ReturnCode,
                            DebugMessage = message.Text,
                            Parameters = message.Parameters
                        };
                        mCallbacks.Enqueue(() =>
                        {
                            if (mListener != null)
                            {
                                mListener.OnOperationResponse(response);
                            }
                        });
                    }

                    break;
                case MessageType.Ping:
                    SendMessage(WireMessage.Pong(message.Timestamp), false);
                    break;
                case MessageType.Pong:
                    mRtt.AddSample(SupportClass.GetTickCount() - message.Timestamp);
                    break;
                case MessageType.Disconnect:
                    switch (message.DisconnectCode)
                    {
                        case DisconnectCode.ServerUserLimit:
                            Terminate(StatusCode.DisconnectByServerUserLimit, false);
                            break;
                        case DisconnectCode.ServerLogic:
                            Terminate(StatusCode.DisconnectByServerLogic, false);
                            break;
                        default:
                            Terminate(StatusCode.DisconnectByServer, false);
                            break;
                    }

                    break;
            }
        }

        private void RunTimers(int now)
        {
            if (mState == PeerStateValue.Connecting && now - mConnectStarted > DisconnectTimeout)
            {
                QueueDebug(DebugLevel.WARNING, "No answer from " + mServerAddress + " within " + DisconnectTimeout + " ms");
                Terminate(StatusCode.TimeoutDisconnect, true);
                return;
            }

            if (mChannel != null)
            {
                mChannel.Update(now, SendRaw);
                if (mState == PeerStateValue.Connected && mChannel.OldestUnackedAge(now) > DisconnectTimeout)
                {
                    QueueDebug(DebugLevel.WARNING, "A reliable datagram to " + mServerAddress + " was not acknowledged within " + DisconnectTimeout + " ms");
                    Terminate(StatusCode.TimeoutDisconnect, false);
                    return;
                }

                int pending = mChannel.PendingReliableCount;
                if (pending > WarningSize && !mQueueWarned)
                {
                    mQueueWarned = true;
                    QueueStatus(StatusCode.QueueSentWarning);
                }
                else if (pending <= WarningSize)
                {
                    mQueueWarned = false;
                }
            }

            if (mState == PeerStateValue.Connected)
            {
                int last = TimestampOfLastSocketReceive;
                if (last != 0 && now - last > DisconnectTimeout)
                {
                    QueueDebug(DebugLevel.WARNING, "Nothing received from " + mServerAddress + " for " + (now - last) + " ms");
                    Terminate(StatusCode.TimeoutDisconnect, false);
                    return;
                }

                if (now - mLastPingSent >= PingInterval)
                {
                    mLastPingSent = now;
                    SendMessage(WireMessage.Ping(now), false);
                }
            }
        }

        /// <summary>
        /// Ends the connection: sends what is held back, tells the server when asked to, closes
        /// the socket, then queues the cause (if any) and the final Disconnect status.
        /// </summary>
        private void Terminate(StatusCode? cause, bool notifyServer)
        {
            if (mTerminated)
            {
                return;
            }

            mTerminated = true;
            var socket = mSocket;
            if (socket != null)
            {
                FlushOutgoing(0, true);
                if (notifyServer && mSocketReady && !mSendFailed)
                {
                    var bye = WireCodec.Encode(WireMessage.Disconnect(DisconnectCode.ClientDisconnect));
                    if (mProtocol == ConnectionProtocol.Tcp)
                    {
                        WriteSocket(TcpFraming.BuildFrame(bye));
                    }
                    else if (mChannel != null)
                    {
                        // Unreliable and past the simulation; sent twice against ordinary loss.
                        mChannel.Send(bye, false, SupportClass.GetTickCount(), WriteSocket);
                        mChannel.Send(bye, false, SupportClass.GetTickCount(), WriteSocket);
                    }
                }

                socket.Close();
            }

            mSocket = null;
            mChannel = null;
            mSendFailed = false;
            mOutgoingDelayed.Clear();
            mIncomingDelayed.Clear();
            mState = PeerStateValue.Disconnecting;
            if (cause.HasValue)
            {
                QueueStatus(cause.Value);
            }

            mCallbacks.Enqueue(() =>
            {
                mState = PeerStateValue.Disconnected;
                if (mListener != null)
                {
                    mListener.OnStatusChanged(StatusCode.Disconnect);
                }
            });
        }

        #endregion
    }

    internal enum InboundKind
    {
        /// <summary>The socket can send (TCP connected, UDP socket set up).</summary>
        Ready,
        /// <summary>A TCP frame's payload or a whole UDP datagram.</summary>
        Data,
        /// <summary>The TCP stream ended.</summary>
        Closed,
        /// <summary>Name resolution, connect or receive failed.</summary>
        Error,
    }

    internal struct Inbound
    {
        public InboundKind Kind;
        public byte[] Data;
        public Exception Error;
        public int Tick;
    }

    /// <summary>A client socket whose receive loop runs in the background and posts into Inbox.</summary>
    internal abstract class PeerSocket
    {
        public readonly ConcurrentQueue<Inbound> Inbox = new ConcurrentQueue<Inbound>();

        protected readonly PhotonPeer Owner;
        protected volatile bool Closing;

        protected PeerSocket(PhotonPeer owner)
        {
            Owner = owner;
        }

        public void Start(string host, int port)
        {
            Task.Run(() => RunAsync(host, port));
        }

        /// <summary>Writes one frame or datagram; false when the socket cannot send.</summary>
        public abstract bool Send(byte[] raw);

        public abstract void Close();

        protected abstract Task RunAsync(string host, int port);

        protected void Post(InboundKind kind, byte[] data, Exception error)
        {
            if (!Closing)
            {
                Inbox.Enqueue(new Inbound { Kind = kind, Data = data, Error = error, Tick = SupportClass.GetTickCount() });
            }
        }

        protected static async Task<IPAddress> ResolveAsync(string host)
        {
            IPAddress address;
            if (IPAddress.TryParse(host, out address))
            {
                return address;
            }

            var addresses = await Dns.GetHostAddressesAsync(host).ConfigureAwait(false);
            foreach (var candidate in addresses)
            {
                if (candidate.AddressFamily == AddressFamily.InterNetwork)
                {
                    return candidate;
                }
            }

            if (addresses.Length == 0)
            {
                throw new SocketException((int)SocketError.HostNotFound);
            }

            return addresses[0];
        }
    }

    internal sealed class TcpPeerSocket : PeerSocket
    {
        private readonly object mLock = new object();
        private Socket mSocket;
        private NetworkStream mStream;

        public TcpPeerSocket(PhotonPeer owner) : base(owner)
        {
        }

        protected override async Task RunAsync(string host, int port)
        {
            Socket socket = null;
            try
            {
                var address = await ResolveAsync(host).ConfigureAwait(false);
                socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
                lock (mLock)
                {
                    if (Closing)
                    {
                        socket.Dispose();
                        return;
                    }

                    mSocket = socket;
                }

                await socket.ConnectAsync(new IPEndPoint(address, port)).ConfigureAwait(false);
                NetworkStream stream;
                lock (mLock)
                {
                    if (Closing)
                    {
                        return;
                    }

                    stream = mStream = new NetworkStream(socket, false);
                }

                Post(InboundKind.Ready, null, null);
                while (true)
                {
                    var payload = await TcpFraming.ReadFrameAsync(stream, CancellationToken.None).ConfigureAwait(false);
                    if (payload == null)
                    {
                        Post(InboundKind.Closed, null, null);
                        break;
                    }

                    Owner.CountIn(TcpFraming.HeaderSize + payload.Length);
                    Post(InboundKind.Data, payload, null);
                }
            }
            catch (Exception e)
            {
                Post(InboundKind.Error, null, e);
            }
            finally
            {
                if (socket != null)
                {
                    socket.Dispose();
                }
            }
        }

        public override bool Send(byte[] raw)
        {
            lock (mLock)
            {
                if (mStream == null || Closing)
                {
                    return false;
                }

                try
                {
                    mStream.Write(raw, 0, raw.Length);
                    Owner.CountOut(raw.Length);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public override void Close()
        {
            Socket socket;
            bool connected;
            lock (mLock)
            {
                if (Closing)
                {
                    return;
                }

                Closing = true;
                socket = mSocket;
                connected = mStream != null;
            }

            if (socket == null)
            {
                return;
            }

            if (!connected)
            {
                // Still connecting: abandon the attempt.
                socket.Dispose();
                return;
            }

            // Half-close, so the server reads what was sent and then closes its side; the receive
            // loop disposes the socket on that end of stream, or this timer does.
            try
            {
                socket.Shutdown(SocketShutdown.Send);
            }
            catch (Exception)
            {
            }

            Task.Delay(2000).ContinueWith(_ => socket.Dispose());
        }
    }

    internal sealed class UdpPeerSocket : PeerSocket
    {
        private volatile Socket mSocket;

        public UdpPeerSocket(PhotonPeer owner) : base(owner)
        {
        }

        protected override async Task RunAsync(string host, int port)
        {
            Socket socket = null;
            try
            {
                var address = await ResolveAsync(host).ConfigureAwait(false);
                socket = new Socket(address.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                socket.ReceiveBufferSize = 1 << 20;
                socket.SendBufferSize = 1 << 20;
                // A connected UDP socket only takes datagrams from the server.
                socket.Connect(new IPEndPoint(address, port));
                if (Closing)
                {
                    return;
                }

                mSocket = socket;
                Post(InboundKind.Ready, null, null);
                var buffer = new byte[65536];
                while (!Closing)
                {
                    int n;
                    try
                    {
                        n = await socket.ReceiveAsync(buffer, SocketFlags.None).ConfigureAwait(false);
                    }
                    catch (SocketException e) when (e.SocketErrorCode == SocketError.ConnectionRefused || e.SocketErrorCode == SocketError.ConnectionReset)
                    {
                        // An ICMP "port unreachable" for an earlier datagram: nobody listens (yet).
                        // UDP carries on; the connect or disconnect timeout decides.
                        continue;
                    }

                    Owner.CountIn(n);
                    var datagram = new byte[n];
                    Array.Copy(buffer, datagram, n);
                    Post(InboundKind.Data, datagram, null);
                }
            }
            catch (Exception e)
            {
                Post(InboundKind.Error, null, e);
            }
            finally
            {
                // The loop ends only on Close or on an error that ends the connection.
                if (socket != null)
                {
                    socket.Dispose();
                }
            }
        }

        public override bool Send(byte[] raw)
        {
            var socket = mSocket;
            if (socket == null || Closing)
            {
                return false;
            }

            try
            {
                socket.Send(raw, SocketFlags.None);
                Owner.CountOut(raw.Length);
                return true;
            }
            catch (SocketException e) when (e.SocketErrorCode == SocketError.ConnectionRefused || e.SocketErrorCode == SocketError.ConnectionReset)
            {
                // A pending ICMP error surfaced on this send; the datagram counts as lost.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override void Close()
        {
            Closing = true;
            var socket = mSocket;
            if (socket != null)
            {
                socket.Dispose();
            }
        }
    }
}
