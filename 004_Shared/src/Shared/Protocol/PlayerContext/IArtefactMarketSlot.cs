/*
 * One artefact market slot: artefact and shard ids, current and maximum count, and a special flag.
 */
namespace Shared.Protocol.PlayerContext
{
	public interface IArtefactMarketSlot
	{
		short DescId { get; }

		short ShardDescId { get; }

		int Count { get; }

		int MaxCount { get; }

		bool IsSpecial { get; }
	}
}
