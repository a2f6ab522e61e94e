/*
 * Client connection to the meta server that adds request/response messaging on top of
 * ClientNetwork. Outgoing queries go through SendQuery into a MetaNetworkEventDispatcher, which
 * sends them one at a time through Send. Incoming packets arrive in ProcessRCall, are deserialized
 * and are queued in that same dispatcher. Service must be called regularly: it runs the base
 * service, lets the dispatcher handle queued responses and timeouts, and then checks the progress
 * waiters. The dispatcher reaches back to this object for the ResponseWaiter, and closing the
 * connection empties both.
 */
using Common.MetaGame;
using Network.Client;
using Network.Core;
using Shared.BinarySerializer;
using Shared.Protocol;
using System;

namespace Network
{
    public class MetaNetwork : ClientNetwork, IRCallProcessor, IMetaNetwork
    {
        public MetaNetwork(long playerId, int disconnectTimeout)
            : base(playerId, disconnectTimeout)
        {
            // Registers this object as the handler for incoming remote calls, which routes them to
            // ProcessRCall.
            SetRCallProcessor(this);
            mResponseWaiter = new ResponseWaiter();
            mDispatcher = new MetaNetworkEventDispatcher(this);
        }

        public delegate void RequestTimeout();
        public RequestTimeout OnRequestTimeout;

        private ResponseWaiter mResponseWaiter;
        private MetaNetworkEventDispatcher mDispatcher;

        void IRCallProcessor.ProcessRCall(IEndPoint endPoint, MessageData data)
        {
            ReceivedDataCount(data.Length);
            if (mDispatcher != null)
            {
                // Responses are only queued here; their handlers run later from Service.
                MetaMessageResponse Wrapper = ProtocolSerializer.fromArray<MetaMessageResponse>(data.GetData());
                mDispatcher.AddResponse(Wrapper);
            }
        }

        public ResponseWaiter ResponseWaiter
        {
            get { return mResponseWaiter; }
        }

        public static string GetSubCommandName(MetaCommand command, int subCommand)
        {
            switch(command)
            {
                case MetaCommand.Battle:
                     // The raw number is cast to the command's own subcommand enum only to get a
                     // readable name, and a value outside that enum prints as its number.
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
                case MetaCommand.Cheats:
                    return ((CheatSubCommand)subCommand).ToString();
                case MetaCommand.PromoCodes:
                    return ((PromoCodesSubCommand)subCommand).ToString();
                case MetaCommand.Purchases:
                    return ((PurchasesSubCommand)subCommand).ToString();
                case MetaCommand.RewardQueue:
                    return ((RewardQueueSubCommand)subCommand).ToString();
                case MetaCommand.Offers:
                    return ((OfferSubCommand)subCommand).ToString();
            }
            // Unknown commands log an error and fall back to the raw number.
            Log.e("Unknown command type {0}", command);
            return subCommand.ToString();
        }

        public static string GetMessageWaiterName(MetaCommand command, byte subCommand, int requestId)
        {
            // This string is the key used to show and hide progress waiters. Send, the
            // dispatcher's timeout path and its response handling must all build it with this
            // method so the keys match.
            return string.Format("send: {0}.{1}.{2}", command, GetSubCommandName(command, subCommand), requestId);
        }

        public void Destroy()
        {
            // Only the callbacks are detached; the connection itself is not stopped here.
            OnConnectionAcknowledge = null;
            OnDisconnect = null;
            OnRequestTimeout = null;
        }

        protected override void OnCloseConnection()
        {
            // Pending queries are dropped without their callbacks being run.
            mResponseWaiter.Clear();
            mDispatcher.Clear();
            base.OnCloseConnection();
        }

        public override void Service()
        {
            base.Service();
            mDispatcher.service();

            if (mResponseWaiter.ProcessWaiters())
            {
                if (OnRequestTimeout != null) OnRequestTimeout();
            }
        }

        public override bool ConnectToFrontServer(string serverAddr, string appName, string secretKey, out string error)
        {
            bool status = base.ConnectToFrontServer(serverAddr, appName, secretKey, out error);
            return status;
        }

        public ICommandHandler CommandHandler
        {
            get { return mDispatcher; }
        }

        public ClientMessage SendQuery(MetaCommand messageCommand, byte subCommand, IDataStruct data, INetworkResponseListener owner, bool showProgress = false, double timeOut = 0)
        {
            // Returns null when disconnected, with nothing queued. Otherwise the message is
            // queued, and it is sent at once only if no earlier query is still waiting.
            if (!Connected) return null;
            ClientMessage msg = new ClientMessage(this, messageCommand, subCommand, data, showProgress, timeOut);
            msg.SetOwner(owner);
            mDispatcher.PushMessage(msg);
            
            if (Log.IsActive)
            {
                Log.d("SendQuery: {0}.{1}.{2}, wait: {3}, timeout: {4}", messageCommand, GetSubCommandName(messageCommand, subCommand),
                    msg.RequestId, showProgress, timeOut); 
            }
            return msg;
        }

        public void Send(MetaCommand messageCommand, byte subCommand, IDataStruct data, int requestId, bool showProgress = false,
            double timeOut = 0, Action timeoutHandler = null)
        {
            if (!Connected)
            {
                Log.e("Try send data to non connected");
                return;
            }

            if (messageCommand == MetaCommand.Undefined || subCommand == 0)
            {
                Log.e("Try send incorrect command {0}.{1}.{2}", messageCommand, GetSubCommandName(messageCommand, subCommand), requestId);
                return;
            }

            // The payload is wrapped with the command, subcommand and request id so the server's
            // response can be matched back to the queued ClientMessage.
            MetaMessageRequest Wrapper = new MetaMessageRequest(data, messageCommand, subCommand, requestId);
            base.Send(new MessageData(ProtocolSerializer.toArray<MetaMessageRequest>(ref Wrapper)));

            // The waiter shown here is hidden when a response with the same command, subcommand
            // and id reaches the dispatcher.
            if (showProgress) ResponseWaiter.Show(GetMessageWaiterName(Wrapper.Command, Wrapper.SubCommand, requestId), "Waiting for server response", timeOut, timeoutHandler);
        }
    }
}
