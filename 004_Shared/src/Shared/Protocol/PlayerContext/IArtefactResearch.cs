/*
 * Artefact research state: completion count, add constant, consecutive-open factor, last
 * completion time and current research.
 */
namespace Shared.Protocol.PlayerContext
{
	public interface IArtefactResearch
	{
		int CountOfCompletes { get; }

		int AddConstant { get; }

		float ConsecutiveOpen { get; }

		int CompleteLastTime { get; }

		ArtefactResearch Research { get; }
	}
}
