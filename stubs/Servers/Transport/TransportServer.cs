/*
 * Server side of the stand-in Photon transport: listens on 127.0.0.1 for the stand-in client in
 * stubs/Plugins (Photon.cs) over TCP and UDP, with the wire format of stubs/Plugins/Wire.cs,
 * which it shares by referencing Plugins.dll (a server project references
 * stubs/Plugins/Plugins.csproj and compiles these files).
 *
 * Use:
 *   var server = new TransportServer(tcpPort, udpPort);   // 0 = any free port, negative = off
 *   server.PeerConnected += peer => { check peer.AppName / peer.CustomData, maybe peer.Disconnect(...) };
 *   server.OperationRequestReceived += (peer, request) => peer.SendOperationResponse(...) / peer.SendEvent(...);
 *   server.PeerDisconnected += (peer, reason) => ...;
 *   server.Start();  ...  server.Stop();
 *
 * Threads: the events are raised one at a time, in arrival order, on the server's own dispatch
 * thread (so a handler never runs concurrently with another). ServerPeer's methods may be called
 * from any thread, including from the handlers. For each peer, PeerConnected comes first and
 * PeerDisconnected last and once. Requests that arrived before the client disconnected or was
 * lost are still delivered; once the server calls Disconnect (or Stop), the peer's requests not
 * yet delivered are dropped. A handler that throws is reported on stderr and the dispatch goes on.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using Plugins.Wire;

namespace Servers.Transport
{
    public enum PeerProtocol
    {
        Tcp,
        Udp,
    }

    public enum PeerDisconnectReason
    {
        /// <summary>The client disconnected.</summary>
        ClientDisconnect,
        /// <summary>The server called ServerPeer.Disconnect.</summary>
        ServerDisconnect,
        /// <summary>Nothing came from the client for PeerTimeout, or a reliable UDP datagram went unacknowledged that long.</summary>
        Timeout,
        /// <summary>The TCP connection closed or failed without a goodbye, or the client's UDP endpoint started a new session.</summary>
        ConnectionLost,
        /// <summary>The client sent data that is not the wire format.</summary>
        ProtocolError,
        /// <summary>The server stopped.</summary>
        ServerStopped,
    }

    /// <summary>An operation request from a client.</summary>
    public sealed class OperationRequest
    {
        public OperationRequest(byte operationCode, Dictionary<byte, object> parameters, bool reliable)
        {
            OperationCode = operationCode;
            Parameters = parameters;
            Reliable = reliable;
        }

        public byte OperationCode { get; private set; }

        /// <summary>Never null (empty when the client sent none).</summary>
        public Dictionary<byte, object> Parameters { get; private set; }

        /// <summary>Whether it came reliably (always true over TCP).</summary>
        public bool Reliable { get; private set; }

        public override string ToString()
        {
            return "OperationRequest " + OperationCode;
        }
    }

    public sealed class TransportServer : IDisposable
    {
        private const int TickInterval = 10;
        private const int StopGrace = 500;

        private readonly int mRequestedTcpPort;
        private readonly int mRequestedUdpPort;
        private readonly ConcurrentDictionary<int, ServerPeer> mPeers = new ConcurrentDictionary<int, ServerPeer>();
        private readonly ConcurrentDictionary<IPEndPoint, UdpServerPeer> mUdpPeers = new ConcurrentDictionary<IPEndPoint, UdpServerPeer>();
        private readonly BlockingCollection<Action> mDispatch = new BlockingCollection<Action>();
        private readonly object mStartStopLock = new object();
        private readonly CancellationTokenSource mCancel = new CancellationTokenSource();

        private Socket mTcpListener;
        private Socket mUdpSocket;
        private Thread mDispatchThread;
        private Thread mTimerThread;
        private int mNextPeerId;
        private volatile bool mRunning;
        private volatile bool mTimerRunning;
        private bool mStarted;

        /// <param name="tcpPort">TCP port on 127.0.0.1; 0 picks a free one, a negative value listens on none.</param>
        /// <param name="udpPort">UDP port on 127.0.0.1; 0 picks a free one, a negative value listens on none.</param>
        public TransportServer(int tcpPort, int udpPort)
        {
            mRequestedTcpPort = tcpPort;
            mRequestedUdpPort = udpPort;
            PeerTimeout = 10000;
            ConnectTimeout = 5000;
        }

        /// <summary>The TCP port listened on after Start (0 when none).</summary>
        public int TcpPort { get; private set; }

        /// <summary>The UDP port listened on after Start (0 when none).</summary>
        public int UdpPort { get; private set; }

        /// <summary>Milliseconds of silence (or of an unacknowledged reliable UDP datagram) after which a peer is dropped. The client pings every second.</summary>
        public int PeerTimeout { get; set; }

        /// <summary>Milliseconds a new TCP connection has to send its connect request.</summary>
        public int ConnectTimeout { get; set; }

        public event Action<ServerPeer> PeerConnected;

        public event Action<ServerPeer, OperationRequest> OperationRequestReceived;

        public event Action<ServerPeer, PeerDisconnectReason> PeerDisconnected;

        /// <summary>The peers whose connect was accepted and that are not disconnected.</summary>
        public IList<ServerPeer> Peers
        {
            get
            {
                var list = new List<ServerPeer>();
                foreach (var peer in mPeers.Values)
                {
                    if (peer.IsConnected)
                    {
                        list.Add(peer);
                    }
                }

                return list;
            }
        }

        /// <summary>Binds the sockets and starts the threads. Throws SocketException when a port is taken.</summary>
        public void Start()
        {
            lock (mStartStopLock)
            {
                if (mStarted)
                {
                    throw new InvalidOperationException("The server was already started");
                }

                mStarted = true;
                try
                {
                    if (mRequestedTcpPort >= 0)
                    {
                        mTcpListener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        AllowRebindAfterRestart(mTcpListener);
                        mTcpListener.Bind(new IPEndPoint(IPAddress.Loopback, mRequestedTcpPort));
                        mTcpListener.Listen(128);
                        TcpPort = ((IPEndPoint)mTcpListener.LocalEndPoint).Port;
                    }

                    if (mRequestedUdpPort >= 0)
                    {
                        mUdpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                        mUdpSocket.ReceiveBufferSize = 4 << 20;
                        mUdpSocket.SendBufferSize = 4 << 20;
                        mUdpSocket.Bind(new IPEndPoint(IPAddress.Loopback, mRequestedUdpPort));
                        UdpPort = ((IPEndPoint)mUdpSocket.LocalEndPoint).Port;
                    }
                }
                catch
                {
                    CloseListeners();
                    throw;
                }

                mRunning = true;
                mTimerRunning = true;
                mDispatchThread = new Thread(DispatchLoop) { IsBackground = true, Name = "Transport dispatch" };
                mDispatchThread.Start();
                mTimerThread = new Thread(TimerLoop) { IsBackground = true, Name = "Transport timer" };
                mTimerThread.Start();
                if (mTcpListener != null)
                {
                    Task.Run(AcceptLoopAsync);
                }

                if (mUdpSocket != null)
                {
                    Task.Run(UdpReceiveLoopAsync);
                }
            }
        }

        /// <summary>
        /// Disconnects every peer (they get PeerDisconnected with ServerStopped, the clients
        /// DisconnectByServer), gives the goodbyes up to half a second, closes the sockets, and
        /// waits for the dispatch of pending events unless called from a handler.
        /// </summary>
        public void Stop()
        {
            lock (mStartStopLock)
            {
                if (!mRunning)
                {
                    return;
                }

                mRunning = false;
            }

            // Goodbyes first, with a short grace for them to arrive (TCP clients close their side,
            // UDP clients acknowledge), then everything is dropped.
            foreach (var peer in mPeers.Values)
            {
                peer.Close(PeerDisconnectReason.ServerStopped, true, DisconnectCode.ServerDisconnect, true);
            }

            int graceStart = Environment.TickCount;
            while (!mPeers.IsEmpty && Environment.TickCount - graceStart < StopGrace)
            {
                Thread.Sleep(TickInterval);
            }

            mTimerRunning = false;
            mCancel.Cancel();
            CloseListeners();
            if (Thread.CurrentThread != mTimerThread)
            {
                mTimerThread.Join();
            }

            foreach (var peer in mPeers.Values)
            {
                peer.Abort();
            }

            mPeers.Clear();
            mUdpPeers.Clear();
            mDispatch.CompleteAdding();
            if (Thread.CurrentThread != mDispatchThread)
            {
                mDispatchThread.Join();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        #region internals used by the peers

        internal void Post(Action action)
        {
            try
            {
                mDispatch.Add(action);
            }
            catch (InvalidOperationException)
            {
                // Stopped: nobody listens any more.
            }
        }

        internal void RaisePeerConnected(ServerPeer peer)
        {
            Post(() =>
            {
                var handler = PeerConnected;
                if (handler != null)
                {
                    handler(peer);
                }
            });
        }

        internal void RaiseOperationRequest(ServerPeer peer, OperationRequest request)
        {
            Post(() =>
            {
                var handler = OperationRequestReceived;
                if (handler != null && !peer.ClosedByServer)
                {
                    handler(peer, request);
                }
            });
        }

        internal void RaisePeerDisconnected(ServerPeer peer, PeerDisconnectReason reason)
        {
            Post(() =>
            {
                var handler = PeerDisconnected;
                if (handler != null)
                {
                    handler(peer, reason);
                }
            });
        }

        internal void Forget(ServerPeer peer)
        {
            ServerPeer removed;
            mPeers.TryRemove(peer.Id, out removed);
            var udp = peer as UdpServerPeer;
            if (udp != null)
            {
                mUdpPeers.TryRemove(new KeyValuePair<IPEndPoint, UdpServerPeer>(udp.RemoteEndPoint, udp));
            }
        }

        internal void SendDatagram(byte[] datagram, IPEndPoint remote)
        {
            var socket = mUdpSocket;
            if (socket == null)
            {
                return;
            }

            try
            {
                socket.SendTo(datagram, SocketFlags.None, remote);
            }
            catch (SocketException)
            {
                // UDP: a datagram that cannot go counts as lost; the reliability layer resends.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        #endregion

        #region loops

        /// <summary>
        /// Lets a restarted server bind while the last run's connections linger in TIME_WAIT, but
        /// not while another server listens: .NET's ReuseAddress on Unix also sets SO_REUSEPORT,
        /// which lets a second server listen on the same port and share the connections, so plain
        /// SO_REUSEADDR is set instead (Windows needs neither).
        /// </summary>
        private static void AllowRebindAfterRestart(Socket socket)
        {
            if (OperatingSystem.IsLinux())
            {
                socket.SetRawSocketOption(1, 2, BitConverter.GetBytes(1));
            }
            else if (OperatingSystem.IsMacOS() || OperatingSystem.IsFreeBSD())
            {
                socket.SetRawSocketOption(0xffff, 4, BitConverter.GetBytes(1));
            }
        }

        private int NextPeerId()
        {
            return Interlocked.Increment(ref mNextPeerId);
        }

        private void CloseListeners()
        {
            if (mTcpListener != null)
            {
                mTcpListener.Dispose();
            }

            if (mUdpSocket != null)
            {
                mUdpSocket.Dispose();
            }
        }

        private void DispatchLoop()
        {
            foreach (var action in mDispatch.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Transport: an event handler threw: " + e);
                }
            }
        }

        private void TimerLoop()
        {
            while (mTimerRunning)
            {
                int now = Environment.TickCount;
                foreach (var peer in mPeers.Values)
                {
                    try
                    {
                        peer.Tick(now);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("Transport: peer " + peer.Id + " timer failed: " + e);
                    }
                }

                Thread.Sleep(TickInterval);
            }
        }

        private async Task AcceptLoopAsync()
        {
            var cancel = mCancel.Token;
            while (!cancel.IsCancellationRequested)
            {
                Socket socket;
                try
                {
                    socket = await mTcpListener.AcceptAsync(cancel).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (SocketException)
                {
                    if (cancel.IsCancellationRequested)
                    {
                        break;
                    }

                    continue;
                }

                socket.NoDelay = true;
                var peer = new TcpServerPeer(this, NextPeerId(), socket);
                mPeers[peer.Id] = peer;
                if (!mRunning)
                {
                    peer.Abort();
                    Forget(peer);
                    break;
                }

                _ = peer.RunAsync(cancel);
            }
        }

        private async Task UdpReceiveLoopAsync()
        {
            var cancel = mCancel.Token;
            var buffer = new byte[65536];
            EndPoint any = new IPEndPoint(IPAddress.Any, 0);
            while (!cancel.IsCancellationRequested)
            {
                SocketReceiveFromResult result;
                try
                {
                    result = await mUdpSocket.ReceiveFromAsync(buffer, SocketFlags.None, any, cancel).ConfigureAwait(false);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (SocketException)
                {
                    if (cancel.IsCancellationRequested)
                    {
                        break;
                    }

                    // An ICMP error for an earlier datagram to a client that is gone.
                    continue;
                }

                try
                {
                    HandleDatagram(buffer, result.ReceivedBytes, (IPEndPoint)result.RemoteEndPoint);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Transport: a datagram from " + result.RemoteEndPoint + " failed: " + e);
                }
            }
        }

        private void HandleDatagram(byte[] buffer, int count, IPEndPoint remote)
        {
            DatagramKind kind;
            uint session, sequence;
            if (!ReliableUdpChannel.TryReadHeader(buffer, count, out kind, out session, out sequence))
            {
                return;
            }

            UdpServerPeer peer;
            if (mUdpPeers.TryGetValue(remote, out peer) && peer.Session == session)
            {
                peer.OnDatagram(buffer, count);
                return;
            }

            // A new session begins only with its connect request, reliable datagram 1.
            if (kind != DatagramKind.Reliable || sequence != 1 || !mRunning)
            {
                return;
            }

            WireMessage message;
            try
            {
                message = WireCodec.Decode(buffer, ReliableUdpChannel.HeaderSize, count - ReliableUdpChannel.HeaderSize);
            }
            catch (Exception)
            {
                return;
            }

            if (message.Type != MessageType.Connect)
            {
                return;
            }

            if (peer != null)
            {
                // The same client endpoint started over: the old session is gone.
                peer.Close(PeerDisconnectReason.ConnectionLost, false, DisconnectCode.ServerDisconnect, false);
                Forget(peer);
            }

            var fresh = new UdpServerPeer(this, NextPeerId(), remote, session);
            mPeers[fresh.Id] = fresh;
            mUdpPeers[remote] = fresh;
            fresh.OnDatagram(buffer, count);
        }

        #endregion
    }
}
