/*
 * A spark of the player's context, as ISparksData.Update takes them;
 * nothing reads one, so it has no members.
 */
namespace Shared.Protocol.PlayerContext
{
	public class Spark
	{
	}
}
