/*
 * The transport end of a client connection: it opens the connection to a server, is pumped with
 * Service, reports state changes and received payloads to its listener, and can simulate a bad
 * network.
 */
using Network.Core;

namespace Client.Network
{
    public interface IClientEndPoint : IEndPoint
    {
        StressSettings StressTestSettings { get; set; }

        bool StressTestMode { get; set; }

        int Ping { get; }

        int Ping2 { get; }

        string Protocol { get; }

        /// <summary>
        /// Starts connecting; with sendAcknowledge the player id and the server key go with the
        /// connect request.
        /// </summary>
        bool OpenConnection(ServerInfo server, long playerId, bool sendAcknowledge);

        void Service();
    }

    public interface IClientEndPointListener
    {
        void OnStateChanged(EndPointState state, DisconnectExtraData extraData);

        void OnRCall(MessageData messageData);
    }

    public interface IClientEndPointFactory
    {
        IClientEndPoint CreateEndPoint(IClientEndPointListener listener);
    }
}
