/*
 * Layers the meta-server request protocol on top of the client network. Outgoing queries and raw
 * commands are serialized as MetaMessageRequest frames, and incoming frames are deserialized into
 * MetaMessageResponse objects for MetaNetworkEventDispatcher. Until a MetaProtocol handler
 * registered on connect sees the server's acknowledgement, queries and commands are held in two
 * local queues. These are flushed when the acknowledgement arrives or on the next send after it.
 * ClientMessage carries one query: its command, payload, timeout, owner, response callback and a
 * process-wide rising request id used to match the reply. Each Process pass lets the dispatcher
 * handle responses and timeouts, then checks response waiters, then runs the base end point and
 * task queue.
 */
using Client.Network;
using Client.Network.Photon;
using Meta;
using MetaGame;
using Shared.BinarySerializer;
using Shared.Protocol;
using System;
using System.Collections.Generic;

namespace Meta.Client.Network
{
    /// <summary>
    /// Основной обработчик сетевого соединения
    /// <see cref="Client.Network.ClientNetwork"/>
    /// </summary>
    public class MetaNetwork : ClientNetwork, INetworkResponseListener, IMetaNetwork, global::Network.Core.IRCallProcessor, IBaseNetwork
    {
        /// <summary>
        /// Очередь отправнных сообщений, которые ожидают ответа
        /// </summary>
        private Queue<ClientMessage> mClientMessages = new Queue<ClientMessage>();

        /// <summary>
        /// Очередь отправленных комманд без использования ProtocolMessage.
        /// </summary>
        private Queue<global::Network.Core.MessageData> mMessageData = new Queue<global::Network.Core.MessageData>();

        /// <summary>
        /// Обработчик таймаутов запросов
        /// </summary>
        private RequestTimeout mRequestTimeout;

        /// <summary>
        /// Обработчик комманд с мета сервера
        /// <see cref="Meta.Client.Network.MetaNetwork.CommandHandler"/>
        /// </summary>
        private MetaNetworkEventDispatcher mDispatcher;

        /// <summary>
        /// Таймер ожиданий ответов мета сервера
        /// </summary>
        private IResponseWaiter mResponseWaiter;

        /// <summary>
        /// Обработчик служебных комманд Meta
        /// </summary>
        private MetaProtocolHandler mHandler;

        /// <summary>
        /// Подтвержден ли протокол с сервером
        /// </summary>
        private bool mMetaAcknowledged;

        /// <summary>
        /// Создает экземпляр <see cref="MetaNetwork"/>
        /// </summary>
        public MetaNetwork(
            long playerId
            , int networkDisconnectTimeout
            , int networkConnectTimeout
            , IResponseWaiter waiter
            )
            : base(playerId, new global::Client.Network.Photon.PhotonEndPointFactory(new EndPointSettings() { disconnectTimeout = networkDisconnectTimeout, connectTimeout = networkConnectTimeout }), null)
        {
            // The base is built with no processor. From here on, every non-empty frame the base
            // queues goes to ProcessRCall.
            SetRCallProcessor(this);
            mResponseWaiter = waiter;
            // The dispatcher is made once per instance and survives reconnects. Stop only clears
            // it, through OnCloseConnection.
            mDispatcher = new MetaNetworkEventDispatcher(this, mResponseWaiter);
        }

        /// <summary>
        /// Обработка таймаутов
        /// <see cref="IMetaNetwork.OnRequestTimeout"/>
        /// </summary>
        RequestTimeout IMetaNetwork.OnRequestTimeout
        {
            set
            {
                // Called from Process whenever ProcessWaiters reports true. Stop resets it to
                // null.
                mRequestTimeout = value;
            }
        }

        /// <summary>
        /// Флаг "без диалогов" установить только до отправки комманд
        /// </summary>
        bool IMetaNetwork.SilentMode
        {
            set
            {
                mResponseWaiter.SilentMode = value;
            }
        }

        /// <summary>
        /// Обработка коллбека RCall, вызывается TaskQueue
        /// <see cref="Network.Core.IRCallProcessor"/>
        /// </summary>
        void global::Network.Core.IRCallProcessor.ProcessRCall(global::Network.Core.IEndPoint endPoint, global::Network.Core.MessageData data)
        {
            // Deserialization runs inside the task-queue pass and the response is only stored
            // here. It is dispatched on the following Process call, because the dispatcher is
            // serviced before base.Process runs tasks.
            ReceivedDataCount(data.Length);
            if (mDispatcher != null)
            {
                var response = ProtocolSerializer.fromArray<MetaMessageResponse>(data.GetData(DEFAULT_TASK_PER_QUANT));
                mDispatcher.AddResponse(response);
            }
        }

        /// <summary>
        /// <see cref="IMetaNetwork.SendQuery"/>
        /// </summary>
        ClientMessage IMetaNetwork.SendQuery(
            MetaCommand messageCommand
            , byte subCommand
            , IDataStruct data
            , INetworkResponseListener owner
            , bool showProgress
            , double timeOut
            )
        {
            // Returns null while disconnected, so callers must check before attaching a response
            // handler.
            if (!Connected)
            {
                return null;
            }
            var query = new ClientMessage(this, messageCommand, subCommand, data, showProgress, timeOut);
            query.SetOwner(owner);

            // Flushing before pushing keeps earlier held queries ahead of this one in the
            // dispatcher queue.
            if (mMetaAcknowledged)
            {
                FlushNonAcknowledgedMessages();
                mDispatcher.PushMessage(query);
            }
            else
            {
                Log.w("Meta not acknowledged yet, store SendQuery {0}.{1}"
                    , messageCommand
                    , GetSubCommandName(messageCommand, subCommand)
                    );
                // Held queries are neither sent nor timed until acknowledgement. They join the
                // dispatcher queue only when OnMetaAcknowledged or a later send flushes them.
                mClientMessages.Enqueue(query);
            }

            // The IsActive check skips building the subcommand name when logging is off.
            if(Log.IsActive)
            {
                Log.d("SendQuery: {0}.{1}.{2}, wait: {3}, timeout: {4}"
                    , messageCommand
                    , MetaNetwork.GetSubCommandName(messageCommand, subCommand)
                    , query.RequestId
                    , showProgress
                    , timeOut);
            }

            // The message is returned already queued. The caller can still attach ResponseHandler,
            // because a reply is only delivered during a later dispatcher service pass.
            return query;
        }

        /// <summary>
        /// Комманда
        /// </summary>
        /// <param name="messageCommand">Комманда</param>
        /// <param name="subCommand">Сабкомманда</param>
        /// <param name="data">Данные</param>
        /// <param name="timeOut">Таймаут</param>
        void IMetaNetwork.SendCommand(
            MetaCommand messageCommand
            , byte subCommand
            , IDataStruct data
            , int requestId
            , bool showProgress
            , double timeOut
            , Action timeoutHandler
            )
        {
            // Unlike SendQuery, this does not go through the dispatcher queue: the frame is sent
            // at once, without waiting for a query in flight.
            if (!Connected)
            {
                Log.e("Try send data to non connected");
                return;
            }
            // An Undefined command or a subcommand of 0 is rejected and logged before anything is
            // serialized.
            if (messageCommand == MetaCommand.Undefined || subCommand == 0)
            {
                Log.e("Try send incorrect command {0}.{1}.{2}"
                    , messageCommand
                    , MetaNetwork.GetSubCommandName(messageCommand, subCommand)
                    , requestId);
                return;
            }

            var message = new MetaMessageRequest(data, messageCommand, subCommand, requestId);
            // The request is serialized once, and the same bytes are either sent now or kept in
            // the raw queue.
            var messageData = new global::Network.Core.MessageData(ProtocolSerializer.toArray(ref message));

            if (mMetaAcknowledged)
            {
                FlushNonAcknowledgedMessages();
                ((IBaseNetwork)this).Send(messageData);
            }
            else
            {
                Log.w("Meta not acknowledged yet, store SendCommand {0}.{1}"
                    , messageCommand
                    , GetSubCommandName(messageCommand, subCommand)
                    );
                // When flushed, held raw frames are sent after all held queries.
                mMessageData.Enqueue(messageData);
            }

            // The waiter name is built from command, subcommand and request id, the same name
            // HandleCommand in the dispatcher hides when a matching response arrives.
            // ClientMessage.Send passes 0.0 and no handler here.
            if (showProgress)
            {
                ResponseWaiter.Show(
                    ResponseWaiter.GetMessageWaiterName(message.Command, message.SubCommand, requestId)
                    , "Waiting for server response"
                    , timeOut
                    , timeoutHandler);
            }
        }

        /// <summary>
        /// Обработчик таймаутов сервера
        /// </summary>
        public IResponseWaiter ResponseWaiter
        {
            get
            {
                return mResponseWaiter;
            }
        }

        /// <summary>
        /// Отладочное имя комманды
        /// </summary>
        public static string GetSubCommandName(MetaCommand command, int subCommand)
        {
            // Produces debug names only. The number is cast to its command's subcommand enum, so a
            // value outside that enum prints as a number. Purchases and InGamePurchase share one
            // enum, ArtefactMarket always prints the number, and CHAT and PROFILE are protocol
            // commands cast into MetaCommand.
            switch (command)
            {
                case MetaCommand.Battle:
                return ((BattleSubCommand)subCommand).ToString();
                case MetaCommand.Player:
                return ((PlayerSubCommand)subCommand).ToString();
                case MetaCommand.Runes:
                return ((RunesSubCommand)subCommand).ToString();
                case MetaCommand.PlayerContext:
                return ((PlayerContextSubCommand)subCommand).ToString();
                case MetaCommand.Quests:
                return ((QuestsSubCommand)subCommand).ToString();
                case MetaCommand.Inventory:
                return ((InventorySubCommand)subCommand).ToString();
                case MetaCommand.Common:
                return ((CommonSubCommand)subCommand).ToString();
                case MetaCommand.Cheat:
                return ((CheatSubCommand)subCommand).ToString();
                case MetaCommand.PromoCodes:
                return ((PromoCodesSubCommand)subCommand).ToString();
                case MetaCommand.Purchases:
                case MetaCommand.InGamePurchase:
                return ((PurchasesSubCommand)subCommand).ToString();
                case MetaCommand.ArtefactMarket:
                return subCommand.ToString();
                case MetaCommand.PVE_MISSIONS:
                return ((MissionsCommand)subCommand).ToString();
                case MetaCommand.RewardQueue:
                return ((RewardQueueSubCommand)subCommand).ToString();
                case MetaCommand.Offer:
                return ((OfferSubCommand)subCommand).ToString();
                case MetaCommand.Rewards:
                return ((RewardsSubCommand)subCommand).ToString();
                case MetaCommand.Artefacts:
                return ((ArtefactsSubCommand)subCommand).ToString();
                case MetaCommand.MetaProtocol:
                return ((MetaProtocolSubCommand)subCommand).ToString();
                case MetaCommand.Auth:
                return ((AuthSubCommand)subCommand).ToString();
                case (MetaCommand)Protocol.Command.CHAT:
                return ((Shared.Chat.ChatSubCommand)subCommand).ToString();
                case (MetaCommand)Protocol.Command.PROFILE:
                return ((ProfileSubCommand)subCommand).ToString();
            }
            // An unknown command is logged and falls back to the numeric subcommand instead of
            // failing.
            Log.e("Unknown command type {0}", command);
            return subCommand.ToString();
        }

        /// <summary>
        /// Отладочное имя комманды
        /// </summary>
        public static string GetMessageWaiterName(MetaCommand command, byte subCommand, int requestId)
        {
            // With request id 7 the result has the form "send: Command.SubName.7", the same shape
            // used to name waiters.
            return string.Format("send: {0}.{1}.{2}", command, GetSubCommandName(command, subCommand), requestId);
        }

        /// <summary>
        /// <see cref="Client.Network.ClientNetwork.OnCloseConnection()"/>
        /// </summary>
        protected override void OnCloseConnection()
        {
            // Runs during base.Stop. Pending waiters are cleared, and the dispatcher drops its
            // buffered responses and queued queries, clearing their callbacks without invoking
            // them.
            base.OnCloseConnection();
            mResponseWaiter.Clear();
            mDispatcher.Clear();
        }

        /// <summary>
        /// <see cref="Client.Network.ClientNetwork.Process()"/>
        /// </summary>
        protected override void Process()
        {
            // Responses stored by ProcessRCall in an earlier pass are handled before base.Process
            // reads new frames.
            mDispatcher.service();
            // A true result from ProcessWaiters triggers the request-timeout callback once for
            // this pass, if one is set.
            if (mResponseWaiter.ProcessWaiters())
            {
                if (mRequestTimeout != null)
                {
                    mRequestTimeout();
                }
            }
            base.Process();
        }

        /// <summary>
        /// Обработчик комманд Meta
        /// </summary>
        public ICommandHandler CommandHandler
        {
            get
            {
                return mDispatcher;
            }
        }

        /// <summary>
        /// The handler is stopped before base.Stop, because base.Stop calls OnCloseConnection,
        /// which clears the dispatcher.
        /// </summary>
        public override void Stop()
        {
            Log.i("MetaNetwork - Stop");
            // mHandler stays null until the first connect.
            if (mHandler != null)
            {
                mHandler.Stop();
            }
            mRequestTimeout = null;
            base.Stop();
            // The flag is reset after base.Stop, so sends made afterwards are held until the next
            // acknowledgement. The two hold queues are not emptied here and are flushed at that
            // point.
            mMetaAcknowledged = false;
        }

        protected override void OnConnected()
        {
            // The handler is made and registered on the first connect, as the dispatcher keeps one
            // handler per command; each connect starts it anew.
            if (mHandler == null)
            {
                mHandler = new MetaProtocolHandler(this, OnMetaAcknowledged);
                CommandHandler.RegisterGlobalHandler(MetaCommand.MetaProtocol, mHandler);
            }
            // Start registers the acknowledgement callback for MetaProtocol subcommand 0 through
            // the dispatcher. Stop removes it, so the pair is repeated once per connection.
            mHandler.Start();
            // Unlike the base, this calls OnConnect directly instead of queuing it as a task, and
            // the base's log line is not written.
            if (OnConnect != null)
            {
                OnConnect();
            }
        }

        private void OnMetaAcknowledged()
        {
            // The flag is set before flushing so that sends made during the flush are not held
            // again. ClientMessage.Send reaches SendCommand, which would otherwise put the frame
            // back into the raw queue.
            mMetaAcknowledged = true;
            FlushNonAcknowledgedMessages();
        }

        private void FlushNonAcknowledgedMessages()
        {
            // Queries move into the dispatcher first. Only its head is actually sent, and the rest
            // wait there for their turn.
            while (mClientMessages.Count > 0)
            {
                var msg = mClientMessages.Dequeue();

                mDispatcher.PushMessage(msg);
            }

            // Raw frames go out through the interface's Send, after all held queries have been
            // pushed.
            IMetaNetwork @this = this;
            while (mMessageData.Count > 0)
            {
                var msg = mMessageData.Dequeue();

                @this.Send(msg);
            }
        }

        /// <summary>
        /// Global handler for MetaCommand.MetaProtocol that also owns the local registration for
        /// subcommand 0. A Success reply invokes the acknowledgement delegate. Any other status is
        /// only logged, which leaves messages held.
        /// </summary>
        private class MetaProtocolHandler : AbstractHandler, INetworkResponseListener
        {
            private ConnectDelegate mOnAcknowledged;

            public MetaProtocolHandler(IMetaNetwork meta, ConnectDelegate onAcknowledged)
                : base(meta)
            {
                mOnAcknowledged = onAcknowledged;
            }

            public void Start()
            {
                // This goes through the dispatcher, which finds this same object as the
                // MetaProtocol global handler and registers the callback on it. Start must
                // therefore follow RegisterGlobalHandler.
                Network.CommandHandler.RegisterLocalCommandHandler(MetaCommand.MetaProtocol, 0, this, OnMetaAcknowledged);
            }

            private void OnMetaAcknowledged(Error code, IDataStruct response)
            {
                if (code == Error.Success)
                {
                    mOnAcknowledged();
                }
                else
                {
                    Log.e("Failed OnMetaAcknowledged with status {0}", code);
                }
            }

            public void Stop()
            {
                // Removes this owner's callbacks under MetaProtocol. Passing 0 also clears the
                // callbacks of every queued MetaProtocol message owned by this handler, because
                // IsValidListener treats 0 as any subcommand.
                Network.CommandHandler.RemoveLocalCommandHandlers(this, MetaCommand.MetaProtocol, 0);
            }
        }
    }

    /// <summary>
    /// Сообщение отправленное клиентом
    /// </summary>
    public class ClientMessage
    {
        /// <summary>
        /// Таймаут по умолчанию
        /// </summary>
        public const double DEFAULT_TIMEOUT_SEC = 10.0;

        /// <summary>
        /// Делегат обработки ответа сервера
        /// </summary>
        /// <param name="message"></param>
        public delegate void responseHandler(ClientMessage message);

        /// <summary>
        /// Сетевой анализатор комманд
        /// </summary>
        protected IMetaNetwork Network
        { get; private set; }

        /// <summary>
        /// Комманда
        /// </summary>
        public MetaCommand Command
        { get; private set; }

        /// <summary>
        /// Подкоманда
        /// </summary>
        public byte SubCommand
        { get; private set; }

        /// <summary>
        /// Данные запроса
        /// </summary>
        public IDataStruct RequestData
        { get; private set; }

        /// <summary>
        /// Данные ответа сервера
        /// </summary>
        public IDataStruct ResponseData
        { get; private set; }

        /// <summary>
        /// Состояние ответа сервера
        /// </summary>
        public Error ResponseState
        { get; private set; }

        /// <summary>
        /// Ответ получен и успешно обработан
        /// </summary>
        public bool IsOk
        {
            get { return ResponseState == Error.Success; }
        }

        /// <summary>
        /// Таймаут ответа сервера
        /// </summary>
        public double Timeout
        { get; private set; }

        /// <summary>
        /// Отображать прогресс
        /// </summary>
        public bool ShowProgress
        { get; set; }

        /// <summary>
        /// Сообщение отправлено
        /// </summary>
        public bool isSended { get; private set; }

        /// <summary>
        /// Listener ответа от сервера
        /// </summary>
        public INetworkResponseListener Owner
        { get; private set; }

        /// <summary>
        /// Отправить сообщение
        /// </summary>
        public bool Send()
        {
            // A message goes out at most once: isSended blocks repeats, which is how SendNext
            // leaves an already-sent head alone. Timing of queued messages is left to the
            // dispatcher using Timeout, so 0.0 and no handler are passed on.
            if (isSended)
            {
                return false;
            }
            if(Command == MetaCommand.Undefined)
            {
                return false;
            }
            if(SubCommand < 0)
            {
                return false;
            }

            // The message is marked sent before SendCommand runs, so the flag is set even when
            // SendCommand returns early because the connection is down.
            isSended = true;

            Network.SendCommand(Command, SubCommand, RequestData, RequestId, ShowProgress, 0.0, null);

            return true;
        }

        /// <summary>
        /// Очистить данные ответа
        /// </summary>
        public void Clear()
        {
            // Drops the callback and owner so no later HandleResponse invokes anything. The
            // message itself stays wherever it is queued.
            mResponseHandler = null;
            Owner = null;
        }

        public bool IsValidListener(INetworkResponseListener owner, MetaCommand command, int subCommand)
        {
            // Owner must be non-null and match exactly. An Undefined command, or a subcommand of 0
            // or less, acts as a wildcard. For example, (owner, Undefined, 0) matches every
            // message of that owner.
            return owner != null
                && Owner == owner
                && (command == MetaCommand.Undefined || Command == command)
                && (subCommand <= 0 || SubCommand == subCommand)
                ;
        }

        public ClientMessage(IMetaNetwork network, MetaCommand command, byte subCommand, IDataStruct data)
            :this(network, command, subCommand, data, false, DEFAULT_TIMEOUT_SEC)
        {
        }

        public ClientMessage(IMetaNetwork network, MetaCommand command, byte subCommand, IDataStruct data, bool showProgress)
            : this(network, command, subCommand, data, showProgress, DEFAULT_TIMEOUT_SEC)
        {
        }

        public ClientMessage(IMetaNetwork network, MetaCommand command, byte subCommand, IDataStruct data, bool showProgress, double timeout)
        {
            Network = network;
            Command = command;
            SubCommand = subCommand;
            RequestData = data;
            ShowProgress = showProgress;
            // A timeout of zero or less falls back to 10 seconds. For example, 0 becomes 10.0 and
            // 2.5 stays 2.5.
            Timeout = (timeout <= 0)? DEFAULT_TIMEOUT_SEC : timeout;

            // Undefined is the state reported if the dispatcher drops the message on timeout,
            // because it passes the message's own ResponseState.
            ResponseState = Error.Undefined;
        }

        /// <summary>
        /// Обработчик ответа с сервера
        /// </summary>
        private responseHandler mResponseHandler;

        /// <summary>
        /// Установить обработчик ответа с сервера
        /// </summary>
        public ClientMessage ResponseHandler(responseHandler handler)
        {
            mResponseHandler = handler;
            // Returns the same message so the handler can be chained after SendQuery or SetOwner.
            return this;
        }

        /// <summary>
        /// Установить получателя ответа с сервера
        /// </summary>
        public ClientMessage SetOwner(INetworkResponseListener owner)
        {
            Owner = owner;
            return this;
        }

        /// <summary>
        /// Порядковый номер сообщения, в цепочке отправленных сообщений
        /// </summary>
        public readonly int RequestId = _nextRequestId++;
        /// <summary>
        /// Shared by all messages. Each construction takes the current value and then increments
        /// it, so ids start at 1 and rise by one per ClientMessage, including messages that are
        /// never sent.
        /// </summary>
        private static int _nextRequestId = 1;

        /// <summary>
        /// Обработчик данных ответа сервера
        /// </summary>
        public void HandleResponse(Error state, IDataStruct response)
        {
            // State and data are recorded only when a callback exists. Clear always follows, so a
            // message delivers at most one response and a later call finds no callback.
            if (mResponseHandler != null)
            {
                ResponseState = state;
                ResponseData = response;
                mResponseHandler(this);
            }
            Clear();
        }

        /// <summary>
        /// <see cref="Object.ToString()"/>
        /// </summary>
        public override String ToString()
        {
            // Prints the state alone until response data has been stored.
            if(ResponseData != null)
            {
                return string.Format("{0}: {1}", ResponseState, ResponseData);
            }
            return ResponseState.ToString();
        }
    }
}
