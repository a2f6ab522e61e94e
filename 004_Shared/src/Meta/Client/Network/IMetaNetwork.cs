/*
 * The meta server connection: queries answered by the server, matched to the owner that asked,
 * and commands that may wait for a response.
 */
using System;
using Client.Network;
using MetaGame;
using Shared.BinarySerializer;

namespace Meta.Client.Network
{
    public delegate void RequestTimeout();

    public interface IMetaNetwork : IBaseNetwork
    {
        ICommandHandler CommandHandler { get; }

        RequestTimeout OnRequestTimeout { set; }

        bool SilentMode { set; }

        /// <summary>
        /// Null when not connected.
        /// </summary>
        ClientMessage SendQuery(MetaCommand messageCommand, byte subCommand, IDataStruct data, INetworkResponseListener owner, bool showProgress = false, double timeOut = 0);

        void SendCommand(MetaCommand messageCommand, byte subCommand, IDataStruct data, int requestId, bool showProgress, double timeOut, Action timeoutHandler);
    }
}
