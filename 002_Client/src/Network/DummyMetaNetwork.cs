/*
 * Offline IMetaNetwork whose dispatcher ignores every registration and whose Send does nothing.
 * SendQuery still builds a ClientMessage with the given owner, but it never queues that message,
 * so its callback is never run.
 */
using Common.MetaGame;
using Network.Client;
using Network.Core;
using Shared.BinarySerializer;
using Shared.Protocol;
using System;

namespace Network
{
    public class DummyMetaNetwork: IMetaNetwork
    {
        private ICommandHandler mDispatcher;

        public DummyMetaNetwork()
        {
            mDispatcher = new DummyMetaNetworkEventDispatcher();
        }

        public ICommandHandler CommandHandler
        {
            get { return mDispatcher; }
        }

        public void Send(MetaCommand messageCommand, byte subCommand, IDataStruct data, int requestId, bool showProgress = false,
            double timeOut = 0, Action timeoutHandler = null)
        {
        }

        public ClientMessage SendQuery(MetaCommand messageCommand, byte subCommand, IDataStruct data, INetworkResponseListener owner,
            bool showProgress = false, double timeOut = 0)
        {
            // This dummy is passed in as the network, so calling Send on the returned message also
            // does nothing.
            ClientMessage msg = new ClientMessage(this, messageCommand, subCommand, data, showProgress, timeOut);
            msg.SetOwner(owner);
            return msg;
        }
    }
}
