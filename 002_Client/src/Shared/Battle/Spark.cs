/*
 * A spark as a battle takes it (ISparksData's available, average and random sparks);
 * nothing reads one, so it has no members.
 */
namespace Shared.Battle
{
	public class Spark
	{
	}
}
