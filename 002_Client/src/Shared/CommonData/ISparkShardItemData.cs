/*
 * The design data of a spark's shard item (ISparksData.GetSparkShardData); no file of the first commit
 * holds it and nothing reads one yet, so it has no members.
 */
namespace Shared.CommonData
{
	public interface ISparkShardItemData
	{
	}
}
