/*
 * One connection to a game server as the meta and battle code drive it: connect to the front
 * server, send payloads, pump it with Service, and learn of connects and disconnects.
 */
using Network.Core;

namespace Client.Network
{
    public delegate void ConnectDelegate();

    public delegate void DisconnectDelegate(DisconnectExtraData data);

    public interface IBaseNetwork
    {
        bool Connected { get; }

        ConnectDelegate OnConnect { get; set; }

        DisconnectDelegate OnDisconnect { get; set; }

        INetworkStatData NetworkStatistics { get; }

        bool ConnectToFrontServer(ServerInfo info, out string error);

        void Send(MessageData messageData);

        void Service();

        void Stop();

        void DebugDisconnect();

        NetworkQualitySimulationManager CreateSimulation();
    }
}
