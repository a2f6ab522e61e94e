/*
 * One side of a navigation polygon, from vertex First to vertex Second of a vertex source, seen
 * from its owner node. NavMeshGraph.ComputeTopology creates one per side: with no neighbour for an
 * outer side, and with the node on the other side for a shared one. For a team the edge is a
 * boundary when nothing walkable for that team lies beyond it. ClosestPointInsideCircle finds the
 * point of the side, within a circle, that is closest to a given point.
 */
using System;

namespace Pathfinding
{
    public class Edge
    {
        readonly VerticesSource verticesSource;

        public Edge(VerticesSource vs, int first, int second, ConvexPolygonNode owner)
            : this(vs, first, second, owner, null)
        {
        }

        public Edge(VerticesSource vs, int first, int second, ConvexPolygonNode owner, ConvexPolygonNode neighbour)
        {
            verticesSource = vs;
            First = first;
            Second = second;
            Owner = owner;
            Neighbour = neighbour;
        }

        public int First { get; private set; }
        public int Second { get; private set; }
        public ConvexPolygonNode Owner { get; private set; }

        /// <summary>
        /// The node on the other side, or null for an outer side.
        /// </summary>
        public ConvexPolygonNode Neighbour { get; private set; }

        /// <summary>
        /// True for an outer side and for a side whose neighbour the team may not walk on.
        /// </summary>
        public bool IsBoundary(int teamID)
        {
            return Neighbour == null || !Neighbour.Passable(teamID);
        }

        /// <summary>
        /// Clips the side to the circle (border included) and returns the point of the clipped part
        /// closest to point, with isIntersect set. When the side misses the circle, isIntersect is
        /// cleared and the closest point of the whole side is returned.
        /// </summary>
        public Geom2d.Vector ClosestPointInsideCircle(Geom2d.Vector point, Geom2d.Circle c, out bool isIntersect)
        {
            var a = verticesSource[First];
            var d = verticesSource[Second] - a;
            float len2 = Geom2d.Vector.Dot(d, d);
            if (len2 <= 0f) {
                isIntersect = c.Intersect(a);
                return a;
            }

            // The side's parameter t runs from 0 at First to 1 at Second. Points with t in [t0, t1]
            // are inside the circle: |a - centre + t d|^2 = r^2 is a quadratic in t.
            float tPoint = Clamp(Geom2d.Vector.Dot(point - a, d) / len2, 0f, 1f);
            var f = a - c.Position;
            float b = Geom2d.Vector.Dot(f, d);
            float cc = Geom2d.Vector.Dot(f, f) - c.r * c.r;
            float disc = b * b - len2 * cc;
            if (disc < 0f) {
                isIntersect = false;
                return a + tPoint * d;
            }

            float s = (float)Math.Sqrt(disc);
            float lo = Math.Max((-b - s) / len2, 0f);
            float hi = Math.Min((-b + s) / len2, 1f);
            if (lo > hi) {
                isIntersect = false;
                return a + tPoint * d;
            }

            isIntersect = true;
            return a + Clamp(tPoint, lo, hi) * d;
        }

        static float Clamp(float v, float min, float max)
        {
            return v < min ? min : (v > max ? max : v);
        }
    }
}
