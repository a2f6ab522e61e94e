/*
 * Byte codes of the meta session itself: 0 is the server's acknowledge that the session is open.
 */
namespace MetaGame
{
	public enum MetaProtocolSubCommand : byte
	{
		Acknowledge = 0,
		max
	}
}
