/*
 * Connection states of an endpoint.
 */
namespace Network.Core
{
	public enum EndPointState
	{
		Disconnected,
		Connecting,
		/// <summary>
		/// No connection has been opened; it takes the 2 the explicit 3 below left free.
		/// </summary>
		Unconnected = 2,
		Connected = 3,
		Disconnecting,
		Undefined
	}
}
