/*
 * Stands in for the meta network with no connection. Its IMetaNetwork and IBaseNetwork members do
 * nothing, report that it is connected, and return null or false where a value is asked for. Its
 * command handler is a DummyMetaNetworkEventDispatcher created once in the constructor, and
 * SendQuery builds a ClientMessage bound to this object without sending anything.
 */
using System;
using MetaGame;
using Shared.BinarySerializer;
using Client.Network;
using Network.Core;

namespace Meta.Client.Network
{
    public class DummyMetaNetwork : IMetaNetwork, IBaseNetwork
    {
        ICommandHandler mDispatcher;


        public DummyMetaNetwork()
        {
            mDispatcher = new DummyMetaNetworkEventDispatcher();
        }

        void IMetaNetwork.SendCommand(MetaCommand messageCommand, byte subCommand, IDataStruct data, int requestId, bool showProgress, double timeOut, Action timeoutHandler)
        { }

        void IBaseNetwork.Send(MessageData data) { }

        bool IBaseNetwork.Connected { get { return true; } }

        void IBaseNetwork.Stop() { }

        /// <summary>
        /// Fails with an empty error string even though Connected reports true.
        /// </summary>
        bool IBaseNetwork.ConnectToFrontServer(ServerInfo info, out string error)
        {
            error = string.Empty;
            return false;
        }

        /// <summary>
        /// The setter discards the value, so connect and disconnect callbacks assigned here are
        /// never kept or called.
        /// </summary>
        ConnectDelegate IBaseNetwork.OnConnect { get { return null; } set { } }

        DisconnectDelegate IBaseNetwork.OnDisconnect { get { return null; } set { } }

        void IBaseNetwork.Service() { }

        NetworkQualitySimulationManager IBaseNetwork.CreateSimulation() { return null; }

        INetworkStatData IBaseNetwork.NetworkStatistics { get { return null; } }

        RequestTimeout IMetaNetwork.OnRequestTimeout { set { } }

        void IBaseNetwork.DebugDisconnect() { }

        bool IMetaNetwork.SilentMode { set { } }

        public ICommandHandler CommandHandler
        {
            get
            {
                return mDispatcher;
            }
        }

        public ClientMessage SendQuery(MetaCommand messageCommand, byte subCommand, IDataStruct data, INetworkResponseListener owner, bool showProgress = false, double timeOut = 0)
        {
            var ret = new ClientMessage(this, messageCommand, subCommand, data, showProgress, timeOut);
            ret.SetOwner(owner);
            return ret;
        }
    }
}
