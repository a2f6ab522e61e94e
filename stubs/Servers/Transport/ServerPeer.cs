/*
 * One client connection of the stand-in transport (see TransportServer.cs): what the client sent
 * with its connect request, and the calls to answer it. TcpServerPeer and UdpServerPeer carry
 * the messages over a TCP stream or over the reliable UDP channel of stubs/Plugins/Wire.cs.
 * Every state change of a peer happens under its lock; events only go into the server's
 * dispatch queue, so no user code ever runs under that lock.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using Plugins.Wire;

namespace Servers.Transport
{
    public abstract class ServerPeer
    {
        /// <summary>How long a closed TCP peer waits for the client to close its side, or a UDP peer for its goodbye's acknowledgement.</summary>
        protected const int CloseGrace = 3000;

        protected readonly TransportServer Server;
        protected readonly object Lock = new object();

        /// <summary>Environment.TickCount of the last data from the client.</summary>
        protected int LastReceive;

        private volatile bool mConnected;
        private bool mConnectSeen;
        private bool mClosed;
        private volatile bool mClosedByServer;

        internal ServerPeer(TransportServer server, int id, PeerProtocol protocol, IPEndPoint remote)
        {
            Server = server;
            Id = id;
            Protocol = protocol;
            RemoteEndPoint = remote;
            LastReceive = Environment.TickCount;
        }

        /// <summary>Unique within the server, from 1 up.</summary>
        public int Id { get; private set; }

        public PeerProtocol Protocol { get; private set; }

        public IPEndPoint RemoteEndPoint { get; private set; }

        /// <summary>The application name the client gave to Connect.</summary>
        public string AppName { get; private set; }

        /// <summary>The custom data the client gave to Connect, as decoded (the game sends a Dictionary&lt;byte, object&gt;), or null.</summary>
        public object CustomData { get; private set; }

        /// <summary>True from the accepted connect request until the peer disconnects in any way.</summary>
        public bool IsConnected
        {
            get { return mConnected; }
        }

        /// <summary>Free for the server's own use.</summary>
        public object UserData { get; set; }

        /// <summary>
        /// Sends an operation response (always reliably). Returns false when the peer is not
        /// connected; throws NotSupportedException for a parameter type the wire does not carry.
        /// </summary>
        public bool SendOperationResponse(byte operationCode, short returnCode, Dictionary<byte, object> parameters, string debugMessage = null)
        {
            return Send(WireMessage.OperationResponse(operationCode, returnCode, debugMessage, parameters), true);
        }

        /// <summary>
        /// Sends an event. Returns false when the peer is not connected; throws
        /// NotSupportedException for a parameter type the wire does not carry. Over TCP every
        /// event arrives whatever reliable says.
        /// </summary>
        public bool SendEvent(byte eventCode, Dictionary<byte, object> parameters, bool reliable = true)
        {
            return Send(WireMessage.Event(eventCode, parameters), reliable);
        }

        /// <summary>
        /// Disconnects the client after what was sent before (it sees DisconnectByServer,
        /// DisconnectByServerUserLimit or DisconnectByServerLogic by the code). PeerDisconnected
        /// follows with ServerDisconnect. Does nothing when already disconnected.
        /// </summary>
        public void Disconnect(DisconnectCode code = DisconnectCode.ServerDisconnect)
        {
            if (code == DisconnectCode.ClientDisconnect)
            {
                code = DisconnectCode.ServerDisconnect;
            }

            Close(PeerDisconnectReason.ServerDisconnect, true, code, true);
        }

        public override string ToString()
        {
            return Protocol + " peer " + Id + " (" + RemoteEndPoint + ", " + AppName + ")";
        }

        #region internals

        protected bool Closed
        {
            get { return mClosed; }
        }

        /// <summary>Disconnect or Stop was called: the requests still queued for this peer are dropped.</summary>
        internal bool ClosedByServer
        {
            get { return mClosedByServer; }
        }

        protected bool ConnectSeen
        {
            get { return mConnectSeen; }
        }

        private bool Send(WireMessage message, bool reliable)
        {
            var bytes = WireCodec.Encode(message);
            lock (Lock)
            {
                return mConnected && SendLocked(bytes, reliable);
            }
        }

        /// <summary>Sends one encoded message; called under Lock.</summary>
        protected abstract bool SendLocked(byte[] message, bool reliable);

        /// <summary>Ends the connection's transport; called under Lock, once. goodbye is null when none is to be sent.</summary>
        protected abstract void OnClose(byte[] goodbye, bool linger);

        /// <summary>Timers: resends, timeouts, the end of the close grace. Called by the server's timer thread.</summary>
        internal abstract void Tick(int now);

        /// <summary>Drops the sockets at once, without events.</summary>
        internal abstract void Abort();

        /// <summary>
        /// Closes the peer once: raises PeerDisconnected if PeerConnected was raised, and sends
        /// the client a goodbye with code when sendGoodbye. linger lets the goodbye and what
        /// preceded it arrive before the transport is dropped.
        /// </summary>
        internal void Close(PeerDisconnectReason reason, bool sendGoodbye, DisconnectCode code, bool linger)
        {
            lock (Lock)
            {
                if (mClosed)
                {
                    return;
                }

                mClosed = true;
                if (reason == PeerDisconnectReason.ServerDisconnect || reason == PeerDisconnectReason.ServerStopped)
                {
                    mClosedByServer = true;
                }

                bool wasConnected = mConnected;
                mConnected = false;
                OnClose(sendGoodbye && wasConnected ? WireCodec.Encode(WireMessage.Disconnect(code)) : null, linger);
                if (wasConnected)
                {
                    Server.RaisePeerDisconnected(this, reason);
                }
            }
        }

        /// <summary>Handles one message from the client; called under Lock.</summary>
        protected void HandleMessage(WireMessage message, bool reliable)
        {
            if (mClosed)
            {
                return;
            }

            switch (message.Type)
            {
                case MessageType.Connect:
                    if (!mConnectSeen)
                    {
                        mConnectSeen = true;
                        AppName = message.Text;
                        CustomData = message.CustomData;
                        mConnected = true;
                        // Queued before the acknowledgement goes out, so a failed send still
                        // yields PeerConnected before PeerDisconnected.
                        Server.RaisePeerConnected(this);
                        SendLocked(WireCodec.Encode(WireMessage.ConnectAck()), true);
                    }

                    break;
                case MessageType.OperationRequest:
                    if (mConnected)
                    {
                        Server.RaiseOperationRequest(this, new OperationRequest(message.Code, message.Parameters ?? new Dictionary<byte, object>(), reliable));
                    }

                    break;
                case MessageType.Ping:
                    if (mConnected)
                    {
                        SendLocked(WireCodec.Encode(WireMessage.Pong(message.Timestamp)), false);
                    }

                    break;
                case MessageType.Disconnect:
                    Close(PeerDisconnectReason.ClientDisconnect, false, DisconnectCode.ClientDisconnect, false);
                    break;
            }
        }

        #endregion
    }

    internal sealed class TcpServerPeer : ServerPeer
    {
        private readonly Socket mSocket;
        private readonly NetworkStream mStream;
        private readonly int mCreated;
        private int mClosedAt;
        private volatile bool mAborted;

        public TcpServerPeer(TransportServer server, int id, Socket socket)
            : base(server, id, PeerProtocol.Tcp, (IPEndPoint)socket.RemoteEndPoint)
        {
            mSocket = socket;
            mStream = new NetworkStream(socket, false);
            mCreated = Environment.TickCount;
        }

        /// <summary>The receive loop: the first frame must be the connect request.</summary>
        internal async Task RunAsync(CancellationToken cancel)
        {
            var reason = PeerDisconnectReason.ConnectionLost;
            try
            {
                while (true)
                {
                    var payload = await TcpFraming.ReadFrameAsync(mStream, cancel).ConfigureAwait(false);
                    if (payload == null)
                    {
                        break;
                    }

                    WireMessage message;
                    try
                    {
                        message = WireCodec.Decode(payload, 0, payload.Length);
                    }
                    catch (Exception)
                    {
                        reason = PeerDisconnectReason.ProtocolError;
                        break;
                    }

                    lock (Lock)
                    {
                        LastReceive = Environment.TickCount;
                        if (!ConnectSeen && message.Type != MessageType.Connect)
                        {
                            reason = PeerDisconnectReason.ProtocolError;
                            break;
                        }

                        HandleMessage(message, true);
                    }
                }
            }
            catch (Exception)
            {
                // Reset, abort or stop: the connection is lost.
            }

            Close(reason, false, DisconnectCode.ServerDisconnect, false);
            Abort();
            Server.Forget(this);
        }

        protected override bool SendLocked(byte[] message, bool reliable)
        {
            if (mAborted)
            {
                return false;
            }

            try
            {
                var frame = TcpFraming.BuildFrame(message);
                mStream.Write(frame, 0, frame.Length);
                return true;
            }
            catch (Exception)
            {
                // The receive loop then fails too and reports the loss.
                Abort();
                return false;
            }
        }

        protected override void OnClose(byte[] goodbye, bool linger)
        {
            mClosedAt = Environment.TickCount;
            if (goodbye != null)
            {
                SendLocked(goodbye, true);
            }

            if (!linger)
            {
                Abort();
                return;
            }

            // Half-close: the client reads everything, closes, and the receive loop ends.
            try
            {
                mSocket.Shutdown(SocketShutdown.Send);
            }
            catch (Exception)
            {
            }
        }

        internal override void Tick(int now)
        {
            lock (Lock)
            {
                if (mAborted)
                {
                    return;
                }

                if (Closed)
                {
                    if (now - mClosedAt > CloseGrace)
                    {
                        Abort();
                    }
                }
                else if (!ConnectSeen && now - mCreated > Server.ConnectTimeout)
                {
                    Close(PeerDisconnectReason.Timeout, false, DisconnectCode.ServerDisconnect, false);
                }
                else if (ConnectSeen && now - LastReceive > Server.PeerTimeout)
                {
                    Close(PeerDisconnectReason.Timeout, false, DisconnectCode.ServerDisconnect, false);
                }
            }
        }

        internal override void Abort()
        {
            mAborted = true;
            mSocket.Dispose();
        }
    }

    internal sealed class UdpServerPeer : ServerPeer
    {
        private readonly ReliableUdpChannel mChannel;
        private readonly Action<byte[]> mOutput;
        private bool mLingering;
        private int mLingerStart;

        public UdpServerPeer(TransportServer server, int id, IPEndPoint remote, uint session)
            : base(server, id, PeerProtocol.Udp, remote)
        {
            mChannel = new ReliableUdpChannel(session, null);
            mOutput = datagram => Server.SendDatagram(datagram, RemoteEndPoint);
        }

        public uint Session
        {
            get { return mChannel.Session; }
        }

        internal void OnDatagram(byte[] buffer, int count)
        {
            lock (Lock)
            {
                int now = Environment.TickCount;
                LastReceive = now;
                mChannel.Receive(buffer, count, now, mOutput, (body, reliable) =>
                {
                    WireMessage message;
                    try
                    {
                        message = WireCodec.Decode(body, 0, body.Length);
                    }
                    catch (Exception)
                    {
                        // A malformed message is dropped, as UDP drops a bad datagram.
                        return;
                    }

                    HandleMessage(message, reliable);
                });
            }
        }

        protected override bool SendLocked(byte[] message, bool reliable)
        {
            mChannel.Send(message, reliable, Environment.TickCount, mOutput);
            return true;
        }

        protected override void OnClose(byte[] goodbye, bool linger)
        {
            if (goodbye != null)
            {
                // Reliable, so it arrives after everything sent before it.
                mChannel.Send(goodbye, true, Environment.TickCount, mOutput);
                if (linger)
                {
                    mLingering = true;
                    mLingerStart = Environment.TickCount;
                    return;
                }
            }

            Server.Forget(this);
        }

        internal override void Tick(int now)
        {
            lock (Lock)
            {
                mChannel.Update(now, mOutput);
                if (mLingering)
                {
                    if (mChannel.PendingReliableCount == 0 || now - mLingerStart > CloseGrace)
                    {
                        mLingering = false;
                        Server.Forget(this);
                    }

                    return;
                }

                if (!Closed && (now - LastReceive > Server.PeerTimeout || mChannel.OldestUnackedAge(now) > Server.PeerTimeout))
                {
                    Close(PeerDisconnectReason.Timeout, false, DisconnectCode.ServerDisconnect, false);
                }
            }
        }

        internal override void Abort()
        {
            // The server's UDP socket is shared; nothing of this peer's own to drop.
        }
    }
}
