/*
 * Parameter keys of the operations and events between client and server: the payload of a remote
 * call, the reason and text of a closed connection, and the login data sent with a connect.
 */
namespace Network.Core.Operations
{
	public enum RCallKeyCode : byte
	{
		DATA = 0,
	}

	public enum CloseConnectionKeyCodes : byte
	{
		CLOSE_REASON = 0,
		CLOSE_DATA,
	}

	public enum LoginKeyCodes : byte
	{
		PLAYER_ID = 0,
		TOKEN,
		CLIENT_VERSION,
	}
}
