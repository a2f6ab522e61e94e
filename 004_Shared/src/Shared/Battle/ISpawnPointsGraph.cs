/*
 * Exposes the spawn point dependency pairs as an ArrayEnumerable.
 */
namespace Shared.Battle
{
	public interface ISpawnPointsGraph
	{
		ArrayEnumerable<ISpawnPointsDependencyPair> DependencyGraph { get; }
	}
}
