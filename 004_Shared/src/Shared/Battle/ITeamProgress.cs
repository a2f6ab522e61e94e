/*
 * Team level curve: a maximum experience and level, plus lookups that return a level with its
 * thresholds and progress through out parameters.
 */
using System.Xml.Serialization;

namespace Shared.Battle
{
	public interface ITeamProgress
	{
		int MaximumTeamExperience { get; }

		int MaxLevel { get; }

		/// <summary>
		/// Returns the level and fills in the experience at that level's start and at the next
		/// level, along with progress and equipProgress.
		/// </summary>
		int GetLevel(int experience, out int startLevelExperience, out int nextLevelExperience, out int progress, out float equipProgress);

		int GetMaxLevel(out int progress, out float equipProgress);
	}
}
