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
		/// The explicit 3 skips a value: no member is 2, Disconnecting is 4 and Undefined is 5.
		/// </summary>
		Connected = 3,
		Disconnecting,
		Undefined
	}
}
