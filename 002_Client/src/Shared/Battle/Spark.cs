/*
 * A spark as a battle takes it (ISparksData's available, average and random sparks); no file of the first commit
 * holds it and nothing reads one yet, so it has no members.
 */
namespace Shared.Battle
{
	public class Spark
	{
	}
}
