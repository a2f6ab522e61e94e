/*
 * Holds one request to the meta server and the state of its answer. A message is built from a
 * command, subcommand and payload, and the chaining SetOwner and ResponseHandler calls give it an
 * owner and a callback. It is then sent once through the IMetaNetwork it was created with. When a
 * dispatcher delivers an answer or a timeout, HandleResponse records the result, runs the callback
 * and drops both the callback and the owner.
 */
using Common.MetaGame;
using Network;
using Network.Client;
using Shared.BinarySerializer;
using Shared.Protocol;
using System;

namespace Network
{
    public class ClientMessage
    {
        public const double DEFAULT_TIMEOUT_SEC = 10;
        private static int _nextRequestId = 1;
        /// <summary>
        /// Each instance takes the next value of a shared static counter, so the first message gets
        /// 1 and the next gets 2. The dispatcher matches responses to messages on this id.
        /// </summary>
        public readonly int RequestId = _nextRequestId++;
        protected IMetaNetwork Network { get; private set; }

        public MetaCommand Command { get; private set; }
        public byte SubCommand { get; private set; }
        public IDataStruct RequestData { get; private set; }
        public IDataStruct ResponseData { get; private set; }
        public Error ResponseState { get; private set; }
        public bool IsOk { get { return ResponseState == Error.Ok; } }

        public double Timeout { get; private set; }
        public bool ShowProgress { get; set; }
        public bool isSended { get; private set; }
        public INetworkResponseListener Owner { get; private set; }

        
        public ClientMessage(IMetaNetwork network, MetaCommand command, byte subCommand, IDataStruct data)
            : this(network, command, subCommand, data, false, DEFAULT_TIMEOUT_SEC)
        {
        }

        public ClientMessage(IMetaNetwork network, MetaCommand command, byte subCommand, IDataStruct data, bool showProgress)
            : this(network, command, subCommand, data, showProgress, DEFAULT_TIMEOUT_SEC)
        {
        }

        public ClientMessage(IMetaNetwork network, MetaCommand command, byte subCommand, IDataStruct data, 
            bool showProgress, double timeout)
        {
            Network = network;
            Command = command;
            SubCommand = subCommand;
            RequestData = data;
            ShowProgress = showProgress;
            // A zero or negative timeout becomes the 10-second default, so Timeout is always
            // positive.
            Timeout = timeout <= 0 ? DEFAULT_TIMEOUT_SEC : timeout;
            // The state stays NotSendedClient until a response is handled, and a timed-out message
            // is handed back this same state.
            ResponseState = Error.NotSendedClient;
        }

        public bool Send()
        {
            if (isSended || Command == MetaCommand.Undefined || SubCommand < 0)
            {
                return false; 
            }
            // The flag is set before sending, so any later call returns false and the message goes
            // out only once.
            isSended = true;
            Network.Send(Command, SubCommand, RequestData, RequestId, ShowProgress, Timeout);
            return true;
        }

        public void Clear()
        {
            mResponseHandler = null;
            Owner = null;
        }

        public bool IsValidListener(INetworkResponseListener owner, MetaCommand command, int subCommand)
        {
            if (owner == null) return false;
            // An Undefined command or a subcommand of zero or less acts as a wildcard, but the
            // owner must always match.
            return Owner == owner && (command == MetaCommand.Undefined || Command == command) 
                && (subCommand <= 0 || SubCommand == subCommand);
        }

        public delegate void responseHandler(ClientMessage message);
        private responseHandler mResponseHandler;

        public ClientMessage ResponseHandler(responseHandler handler)
        {
            mResponseHandler = handler;
            return this;
        }

        public ClientMessage SetOwner(INetworkResponseListener owner)
        {
            Owner = owner;
            return this;
        }

        public void HandleResponse(Error state, IDataStruct response)
        {
            if (mResponseHandler != null)
            {
                // The result fields are filled only when a callback is set, so after Clear a late
                // answer leaves them unchanged.
                ResponseState = state;
                ResponseData = response;
                Log.i("Local handle: {0}.{1}.{2}, result - {3}", Command, MetaNetwork.GetSubCommandName(Command, SubCommand),
                    RequestId, ResponseState);
                mResponseHandler(this);
            }
            Clear();
        }

        public override string ToString()
        {
            if (ResponseData != null)
            {
                return String.Format("{0}: {1}", ResponseState, ResponseData);
            }
            return ResponseState.ToString();
        }
    }
}
