/*
 * A spark of the player's context, as ISparksData.Update takes them; no file of the first commit
 * holds it and nothing reads one yet, so it has no members.
 */
namespace Shared.Protocol.PlayerContext
{
	public class Spark
	{
	}
}
