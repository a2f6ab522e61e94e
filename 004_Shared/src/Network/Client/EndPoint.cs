/*
 * Client-side network contracts. IPeerUser receives Photon peer status codes, disconnects with a
 * reason, acknowledgement callbacks and raw remote-call bytes. INetworkStatDataProvider exposes
 * network statistics and a host name.
 */
using Network.Core.Shared;

namespace Network.Client
{
	public interface IPeerUser
	{
		void PeerStatusCallback(ExitGames.Client.Photon.StatusCode statusCode);
		void ReasonedDisconnect(Network.Core.CloseReason reason, string customData);
		void OnAcknowledeResponse(OnAcknowledge callback);
		void OnRCall(byte[] data);
	}

	public delegate void OnAcknowledge();

	public interface INetworkStatDataProvider
	{
		NetworkStatData NetworkStatData { get; }
		string HostName { get; }
	}
}
