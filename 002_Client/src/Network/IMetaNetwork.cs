/*
 * Sends meta commands to the server. SendQuery ties the request to a listener that receives the
 * response and returns a ClientMessage. Send takes an explicit request ID and an optional timeout
 * callback. A separate interface reacts to a disconnect or a request timeout and returns a flag.
 */
using System;
using Shared.Protocol;
using Common.MetaGame;
using Shared.BinarySerializer;
using Log = Client.Utils.Log;
using PhotonSystemMessage = Network.Client.PhotonSystemMessage;

namespace Network
{
    public interface IMetaNetwork
    {
        ICommandHandler CommandHandler { get; }
        ClientMessage SendQuery(MetaCommand messageCommand, byte subCommand, IDataStruct data, Network.Client.INetworkResponseListener owner, bool showProgress = false, double timeOut = 0);
        void Send(MetaCommand messageCommand, byte subCommand, IDataStruct data, int requestId, bool showProgress = false, double timeOut = 0, Action timeoutHandler = null);
    }

    interface IMetaNetworkDisconnectHandler
    {
        bool OnMetaDisconnect(PhotonSystemMessage msg);
        bool OnMetaRequestTimeout();
    }
}
