/*
 * Wraps a client end point made by a factory into a task-queued network that connects to a front
 * server, counts and queues incoming frames, and reports connect and disconnect through callbacks.
 * Connecting checks the server info, stops any live session, opens the end point and starts the
 * inherited task queue. From then on the end point calls back through the listener methods. Each
 * Process call services the end point, refreshes the ping figures and then runs queued tasks,
 * which is where received frames reach the processor. Stop halts the queue, resets statistics,
 * closes the end point and finally runs the OnCloseConnection hook.
 */
using System;
using Network.Core;
using ExitGames.Client.Photon;
using Client.Network.Photon;
using Network.Core.Shared;

namespace Client.Network
{
    /// <summary>
    /// Причина отключения для пиров
    /// </summary>
    public class DisconnectExtraData
    {
        /// <summary>
        /// Both values are fixed here, since the setters are private, so an instance never changes
        /// after construction.
        /// </summary>
        public DisconnectExtraData(CloseReason reason, string customData)
        {
            CloseReason = reason;
            CustomData = customData;
        }

        public CloseReason CloseReason { get; private set; }

        public string CustomData { get; private set; }

        public override string ToString()
        {
            return String.Format("Reason:{0}:Message{1}", CloseReason, CustomData);
        }
    }

    /// <summary>
    /// Основной обработчик сетевого соединения
    /// </summary>
    public class ClientNetwork : MessageQueue, IClientEndPointListener, IBaseNetwork
    {
        /// <summary>
        /// Состояние сети
        /// </summary>
        private StatusCode mLastNetworkStatus = StatusCode.Disconnect;

        /// <summary>
        /// Коллбэки
        /// </summary>
        public ConnectDelegate OnConnect { get; set; }

        public DisconnectDelegate OnDisconnect { get; set; }

        /// <summary>
        /// Создает экземпляр <see cref="ClientNetwork"/>
        /// </summary>
        public ClientNetwork(
              long playerId
            , IClientEndPointFactory factory
            , IRCallProcessor processor = null
            )
        {
            // The processor may be null at this point and a subclass can set it later. Until it is
            // set, EnqueueMessageData drops non-empty frames.
            SetRCallProcessor(processor);
            PlayerId = playerId;
            // The factory receives this instance as its listener, so the end point's state changes
            // and frames come back through OnStateChanged and OnRCall.
            mClientEndPoint = factory.CreateEndPoint(this);
            // The statistics object keeps the end point only to read its protocol and remote host
            // when asked.
            mNetworkData = new NetworkStatData(mClientEndPoint);
        }

        /// <summary>
        /// Сетевая статистика
        /// </summary>
        INetworkStatData IBaseNetwork.NetworkStatistics
        {
            get
            {
                return mNetworkData;
            }
        }

        bool IBaseNetwork.ConnectToFrontServer(ServerInfo info, out string error)
        {
            // Key, host and name are all required. The first missing one fills error, is logged
            // and ends the attempt before any existing connection is touched.
            if (string.IsNullOrEmpty(info.ServerKey))
            {
                error = "Connection secretKey isn't set";
                Log.e(error);
                return false;
            }

            if (string.IsNullOrEmpty(info.ServerHost))
            {
                error = "Connection server addres isn't set";
                Log.e(error);
                return false;
            }

            if (string.IsNullOrEmpty(info.ServerName))
            {
                error = "Connection server name isn't set";
                Log.e(error);
                return false;
            }

            // An open session is stopped first, which also clears statistics and runs
            // OnCloseConnection, so a reconnect starts from a closed end point.
            if (Connected)
            {
                Stop();
            }
            
            return TryConnect(info, out error);
        }

        void IBaseNetwork.DebugDisconnect()
        {
            // Closes only the end point. Unlike Stop, it leaves the task queue running and the
            // statistics untouched.
            mClientEndPoint.CloseConnection();
        }

        void IBaseNetwork.Service()
        {
            Process();
        }

        void IBaseNetwork.Send(MessageData messageData)
        {
            mClientEndPoint.SendData(messageData);
        }

        NetworkQualitySimulationManager IBaseNetwork.CreateSimulation()
        {
            return new NetworkQualitySimulationManager(mClientEndPoint);
        }

        void IClientEndPointListener.OnStateChanged(EndPointState state, DisconnectExtraData extraData)
        {
            // Only Connected and Disconnected are acted on, and other states are ignored. A
            // disconnect reported here does not call Stop, so the task queue keeps running.
            switch (state)
            {
                case EndPointState.Connected:
                    OnConnected();
                    break;
                case EndPointState.Disconnected:
                    ReasonedDisconnect(extraData);
                    break;
            }
        }

        void IClientEndPointListener.OnRCall(MessageData messageData)
        {
            // Bytes are counted on arrival. The frame is then queued as a task and reaches the
            // processor only when the task queue is processed.
            ReceivedDataCount(messageData.Length);
            EnqueueMessageData(mClientEndPoint, messageData);
        }

        /// <summary>
        /// Точка соединения
        /// </summary>
        public IClientEndPoint ClientEndPoint
        {
            get
            {
                return mClientEndPoint;
            }
        }

        /// <summary>
        /// Подключены ли мы к серверу
        /// </summary>
        public bool Connected
        {
            get
            {
                return mClientEndPoint.State == EndPointState.Connected;
            }
        }

        /// <summary>
        /// Уникальный идентификатор игрока
        /// </summary>
        protected long PlayerId
        { get; private set; }

        /// <summary>
        /// error stays empty when OpenConnection simply returns false. It is filled only when
        /// OpenConnection throws.
        /// </summary>
        protected bool TryConnect(ServerInfo info, out string error)
        {
            error = string.Empty;
            Log.d("Connecting to server {0} {1}", info.ServerHost, info.ServerName);

            var connectd = false;

            try
            {
                // The third argument tells whether a server key is present, which is true on the
                // path from ConnectToFrontServer after its checks. The task queue is started only
                // when the end point reports success.
                connectd = mClientEndPoint.OpenConnection(info, PlayerId, !string.IsNullOrEmpty(info.ServerKey));
                if (connectd)
                {
                    Start();
                }
            }
            catch (Exception e)
            {
                error = string.Format("Connecting error {0}", e.Message);
                Log.e(error);
                connectd = false;
            }

            if (!connectd)
            {
                Log.d("Can't connect");
            }

            return connectd;
        }

        public override void Stop()
        {
            // The queue stops first, then statistics reset and the end point closes. The hook runs
            // last, so a subclass sees everything already closed.
            base.Stop();
            mNetworkData.Clear();
            mClientEndPoint.CloseConnection();
            OnCloseConnection();
        }

        protected override void Process()
        {
            // The end point is serviced before the queued tasks run, so frames and state changes
            // it delivers in this pass are already queued when base.Process runs them.
            mClientEndPoint.Service();
            PingService();
            base.Process();
        }

        protected virtual void OnCloseConnection()
        {
            Log.i("Client connection closed");
        }

        protected virtual void OnConnected()
        {
            Log.i("Client acknowledged.");
            // OnConnect is deferred through the task queue, so subscribers run inside a later
            // ProcessTasks call rather than directly from the end point callback.
            EnqueueTask(
                new ThreadTask(
                    () =>
                    {
                        if (OnConnect != null)
                        {
                            OnConnect();
                        }
                    }
                )
            );
        }

        private void PingService()
        {
            // -1 marks "no reading" while not connected. Clear sets Int32.MaxValue instead, and
            // that lasts only until the next Process overwrites it with -1 or with live values.
            int pingLocal = -1;
            int ping = -1;
            if (mClientEndPoint.State == EndPointState.Connected)
            {
                pingLocal = mClientEndPoint.Ping;
                ping = mClientEndPoint.Ping2;
            }
            mNetworkData.Ping = pingLocal;
            mNetworkData.Ping2 = ping;
        }

        protected void ReceivedDataCount(int count)
        {
            // Exponential moving average in kilobytes with weight 0.1 per frame, not per second.
            // Starting from 0, a 2048-byte frame gives 0.2, and a second one gives 0.2*0.9+0.2 =
            // 0.38.
            mNetworkData.IncomingKb = mNetworkData.IncomingKb * 0.9 + ((double)count / 1024) * 0.1;
        }
        /// <summary>
        /// Реализация потока соединения
        /// </summary>
        private readonly IClientEndPoint mClientEndPoint;
        private readonly NetworkStatData mNetworkData;
        class NetworkStatData : INetworkStatData
        {
            private readonly IClientEndPoint mClientEndPoint;

            public NetworkStatData(IClientEndPoint endPoint)
            {
                mClientEndPoint = endPoint;
            }

            public int Ping { get; set; }
            public int Ping2 { get; set; }

            public double IncomingKb { get; set; }

            public string Protocol
            {
                get
                {
                    // A null end point yields an empty string rather than an exception.
                    if (mClientEndPoint == null)
                        return string.Empty;
                    return mClientEndPoint.Protocol;
                }
            }

            public string HostName
            {
                get
                {
                    if (mClientEndPoint == null)
                        return string.Empty;
                    return mClientEndPoint.RemoteHost;
                }
            }

            public void Clear()
            {
                Ping = Int32.MaxValue;
                Ping2 = Int32.MaxValue;
                IncomingKb = 0;
            }
        }

        private void ReasonedDisconnect(DisconnectExtraData extraData)
        {
            if (extraData != null)
            {
                Log.e("Client connection closed. {0}", extraData);
            }

            if (OnDisconnect != null)
            {
                // Subscribers always get a non-null argument: a missing reason becomes
                // UNSPECIFIED_ERROR with empty text. The error log line is written only when the
                // end point supplied a reason.
                OnDisconnect(extraData ?? new DisconnectExtraData(global::Network.Core.CloseReason.UNSPECIFIED_ERROR, String.Empty));
            }
        }
    }
}
