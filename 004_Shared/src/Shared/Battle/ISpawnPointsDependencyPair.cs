/*
 * Pairs a spawn point's ID with the ID of its Master spawn point.
 */
namespace Shared.Battle
{
	public interface ISpawnPointsDependencyPair
	{
		ID<SpawnPointData> SpawnPoint { get; }
		ID<SpawnPointData> Master { get; }
	}
}
