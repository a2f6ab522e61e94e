/*
 * Pairs a spawn point's ID with the ID of its Master spawn point.
 */
using Shared.Battle.Trusted;

namespace Shared.Battle
{
	public interface ISpawnPointsDependencyPair
	{
		ID<SpawnPointData> SpawnPoint { get; }
		ID<SpawnPointData> Master { get; }
	}
}
