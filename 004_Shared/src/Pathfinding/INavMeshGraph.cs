/*
 * Navigation mesh made of convex polygon nodes. Callers can visit every node, find the node that
 * contains a point, or ask for the nearest passable node or point for a team. The last two queries
 * take passability data as a dictionary from float keys to int arrays.
 */
using System;
using System.Collections.Generic;
using Geom2d;

namespace Pathfinding
{
	public interface INavMeshGraph
	{
		float Size { get; }
		int NodesCount { get; }

		void Loop( Func<ConvexPolygonNode, bool> action );
		ConvexPolygonNode NodeForPoint( Vector pos );

		/// <summary>
		/// Because position is passed by ref, the implementation can overwrite the caller's point.
		/// </summary>
		ConvexPolygonNode ClosestNodeForPointSafe( int teamID, ref Vector position,
			Dictionary<float, int[]> passibilityData );

		Vector ClosestPassablePointToPointInsideCircle( int teamID, Vector point, ConvexPolygonNode currentNode,
			Circle c, out ConvexPolygonNode node, Dictionary<float, int[]> passibilityData );
	}
}
