/*
 * Group of navigation meshes, exposed as a DowncastEnumerable of INavMeshGraph, together with a
 * count.
 */
using Shared;

namespace Pathfinding
{
	public interface INavMeshGraphSet
	{
		DowncastEnumerable<INavMeshGraph> MeshGraphs { get; }
		int GraphsCount { get; }
	}
}
