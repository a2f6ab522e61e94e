/*
 * Dispatchers that sit between MetaNetwork and game code; the dummy version accepts every call and
 * does nothing. The real one keeps one global handler per command, a list of incoming responses
 * and a queue of outgoing ClientMessages, of which only the head is ever on the wire. Each service
 * tick first handles the queued responses. Each response goes to its command's handler and, when
 * the ids match, to the head message, and then the next message is sent. The tick then checks how
 * long the head has waited: it shows a progress waiter after three seconds and fails the message
 * at its own timeout.
 */
using Common.MetaGame;
using Client;
using Network.Client;
using Shared.Protocol;
using System;
using System.Collections.Generic;

namespace Network
{
    class DummyMetaNetworkEventDispatcher : IMetaCommandDispatcher, ICommandHandler
    {
        public DummyMetaNetworkEventDispatcher()
        {
        }

        void ICommandHandler.RegisterGlobalHandler(MetaCommand command, AbstractHandler handler)
        {
        }

        bool ICommandHandler.RegisterLocalCommandHandler(MetaCommand command, int subCommand, INetworkResponseListener owner, AbstractHandler.responseResultHandlerDelegate handler)
        {
            return false;
        }

        void ICommandHandler.RemoveLocalCommandHandlers(INetworkResponseListener owner, MetaCommand command, int subCommand)
        {
        }

        void ICommandHandler.StopHandlers()
        {
        }

        public void AddResponse(MetaMessageResponse wrapper)
        {
        }

        public void Clear()
        {
        }

        public void PushMessage(ClientMessage msg)
        {
        }
    }

    class MetaNetworkEventDispatcher : IMetaCommandDispatcher, ICommandHandler
    {
        /// <summary>
        /// Filled by AddResponse from MetaNetwork.ProcessRCall and drained only in service, so
        /// handlers run during Service and not when the packet arrives.
        /// </summary>
        private List<MetaMessageResponse> mIncomingResponses = new List<MetaMessageResponse>(32);
        /// <summary>
        /// Outgoing FIFO queue; index 0 is the message currently sent or about to be sent, and the
        /// rest wait their turn.
        /// </summary>
        private List<ClientMessage> mMessageQuery = new List<ClientMessage>(32);
        private Dictionary<MetaCommand, AbstractHandler> mEventHandlers = new Dictionary<MetaCommand, AbstractHandler>();

        public MetaNetworkEventDispatcher(MetaNetwork network)
        {
            Network = network;
            // The dispatcher starts in the waiting state with mSendTime set to 0, so the first
            // service tick that has a queued message records the start time.
            StartWaitSendedQuery();
        }

        void ICommandHandler.RegisterGlobalHandler(MetaCommand command, AbstractHandler handler)
        {
            if (command == MetaCommand.Undefined)
            {
                Log.e("Network event handler command is undefined");
                return;
            }

            // Only the first registration for a command is kept; later ones are logged and
            // dropped.
            if (mEventHandlers.ContainsKey(command))
            {
                Log.e("Network event handler '{0}' allredy exist", command);
                return;
            }
            mEventHandlers.Add(command, handler);
        }

        void ICommandHandler.StopHandlers()
        {
            foreach(KeyValuePair<MetaCommand, AbstractHandler> pair in mEventHandlers)
            {
                pair.Value.Stop();
            }
        }

        void ICommandHandler.RemoveLocalCommandHandlers(INetworkResponseListener owner, MetaCommand command, int subCommand)
        {
            foreach(KeyValuePair<MetaCommand, AbstractHandler> handler in mEventHandlers)
            {
                if (command == MetaCommand.Undefined || handler.Key == command)
                {
                    if (handler.Value != null) handler.Value.RemoveLocalCommandHandler(owner, subCommand);
                }
            }

            // Queued messages from the same owner keep their place in the queue but lose their
            // callback, so a later answer is consumed without notifying the removed owner.
            foreach (ClientMessage msg in mMessageQuery)
            {
                if (msg.IsValidListener(owner, command, subCommand))
                {
                    msg.Clear();
                }
            }
        }

        bool ICommandHandler.RegisterLocalCommandHandler(MetaCommand command, int subCommand, INetworkResponseListener owner, AbstractHandler.responseResultHandlerDelegate handler)
        {
            if (command == MetaCommand.Undefined)
            {
                Log.e("Network event handler command is undefined");
                return false;
            }

            AbstractHandler existHandler = GetHandler(command);
            if (existHandler == null)
            {
                Log.e("Command handler {0} not found", command);
                return false;
            }
            if (!existHandler.RegisterLocalCommandHandler(subCommand, owner, handler))
            {
                Log.e("Can not register subcommand handler {0}.{1}", command, MetaNetwork.GetSubCommandName(command, subCommand));
                return false;
            }
            return true;
        }

        protected MetaNetwork Network { get; private set; }

        #region Send query
        const long NO_WAIT_SEND_QUERY = -1;
        /// <summary>
        /// -1 means not waiting, 0 means waiting but not yet timed, and any other value is the
        /// DateTime tick count when timing began.
        /// </summary>
        private long mSendTime = NO_WAIT_SEND_QUERY;
        /// <summary>
        /// Delay after which a message sent without a progress indicator gets one anyway.
        /// </summary>
        private int mForceWaitTimeout = 3000; //ms

        public void StartWaitSendedQuery()
        {
            mSendTime = 0;
        }

        public void StopWaitSendedQuery()
        {
            mSendTime = NO_WAIT_SEND_QUERY;
        }

        public bool WaitingSendedQuery
        {
            get { return mSendTime >= 0 ; }
        }

        private int ToMillisecons(long ticks)
        {
            // Ticks are 100 ns each, so 30,000,000 ticks give 3000 ms.
            return (int)(ticks / System.TimeSpan.TicksPerMillisecond);
        }
        #endregion

        public AbstractHandler GetHandler(MetaCommand command)
        {
            if (command == MetaCommand.Undefined)
            {
                Log.e("Network event handler command is undefined");
                return null;
            }

            AbstractHandler handler = null;
            if (!mEventHandlers.TryGetValue(command, out handler)) return null;

            return handler;
        }

        #region Incoming query solve
        public void AddResponse(MetaMessageResponse respobse)
        {
            if (respobse == null) return;
            mIncomingResponses.Add(respobse);
        }

        #endregion

        #region SendQuery
        
        public void PushMessage(ClientMessage msg)
        {
            mMessageQuery.Add(msg);
            // With an empty queue, the new message becomes the head and goes out at once. If the
            // head is already sent, Send returns false and the new message waits in the queue.
            SendNext();
        }

        private ClientMessage PopMessage(MetaCommand Command, byte subCommand, int requestId)
        {
            if (mMessageQuery.Count == 0) return null;
            ClientMessage msg = mMessageQuery[0];
            // Only the head can be matched; a response for any other message returns null and
            // leaves the queue unchanged.
            if (msg.Command == Command && msg.SubCommand == subCommand && msg.RequestId == requestId)
            {
                mMessageQuery.RemoveAt(0);
                return msg;
            }
            return null;
        }

        private bool SendNext()
        {
            if (mMessageQuery.Count == 0) return false;
            ClientMessage msg = mMessageQuery[0];
            // Send refuses a message that was already sent, so calling SendNext after a response
            // that did not pop the head does not resend it.
            if (msg.Send())
            {
                // Resets the clock so the wait for the new head starts on the next tick.
                StartWaitSendedQuery();
                return true;
            }
            return false;
        }

        #endregion

        public void Clear()
        {
            StopWaitSendedQuery();
            mIncomingResponses.Clear();
            foreach(ClientMessage msg in mMessageQuery)
            {
                msg.Clear();
            }
            mMessageQuery.Clear();
        }

        public void service()
        {
            ProcessIncomingCommands();
            ProcessSendedQueryTimeouts();
        }
        
        private void ProcessSendedQueryTimeouts()
        {
            if (!WaitingSendedQuery || mMessageQuery.Count == 0) return;

            long nowTime = DateTime.Now.Ticks;
            if (mSendTime == 0) mSendTime = nowTime;

            ClientMessage msg = mMessageQuery[0];
            int passedTime = ToMillisecons(nowTime - mSendTime);

            // For example, a query sent without progress that is still unanswered after 3000 ms
            // shows the waiter, using the message's own timeout.
            if (!msg.ShowProgress && passedTime >= mForceWaitTimeout)
            {
                msg.ShowProgress = true;
                Network.ResponseWaiter.Show(MetaNetwork.GetMessageWaiterName(msg.Command, msg.SubCommand, msg.RequestId),
                    "Waiting for server response", msg.Timeout);
            }

            // Timeout is in seconds, so the default of 10 gives a 10,000 ms limit, measured from
            // the start of this message's wait.
            if (msg.Timeout > 0 && passedTime >= msg.Timeout * 1000) //if reach timeout
            {
                mMessageQuery.RemoveAt(0);
                // The callback receives the message's unchanged state, normally NotSendedClient,
                // and null data; then the next message is sent.
                msg.HandleResponse(msg.ResponseState, null);
                SendNext();
            }
        }

        private void ProcessIncomingCommands()
        {
            if (mIncomingResponses.Count > 0)
            {
                foreach(MetaMessageResponse response in mIncomingResponses)
                {
                    HandleCommand(response);
                }
                mIncomingResponses.Clear();
            }
        }

        private void HandleCommand(MetaMessageResponse command)
        {
            // This hides any waiter for this request, whether it came from Send's showProgress or
            // from the three-second timeout path.
            Network.ResponseWaiter.Hide(MetaNetwork.GetMessageWaiterName(command.Command, command.SubCommand, command.RequestId));
            bool hasError = command.State != Error.Ok;
            AbstractHandler handler = GetHandler(command.Command);
            // A global handler that throws is logged, and the exception does not stop the local
            // callback or the next send below.
            try
            {
                if (handler != null)
                {
                    if (hasError)
                    {
                        handler.HandleFail(command.Command, command.SubCommand, command.State, command.Data, command.RequestId);
                    }
                    else
                    {
                        handler.Handle(command.Command, command.SubCommand, command.Data, command.RequestId);
                    }
                }
            }
            catch (Exception e)
            {
                Log.wtf(string.Format("Exception while handle command {0}", command.Command), e);
            }

            // Responses that do not match the head message reach only the global handler.
            ClientMessage msg = PopMessage(command.Command, command.SubCommand, command.RequestId);
            if (msg != null) //if from local request answer
            {
                msg.HandleResponse(command.State, command.Data);
            }
            SendNext();
        }
    }
}
