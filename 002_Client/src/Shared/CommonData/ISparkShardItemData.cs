/*
 * The design data of a spark's shard item (ISparksData.GetSparkShardData);
 * nothing reads one, so it has no members.
 */
namespace Shared.CommonData
{
	public interface ISparkShardItemData
	{
	}
}
