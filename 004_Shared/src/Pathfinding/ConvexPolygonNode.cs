/*
 * One walkable-area polygon of a navigation mesh: convex, its corners given as indices into a
 * shared vertex source, in either winding. It answers point and rectangle overlap tests, clamps a
 * point into itself, and holds the edges NavMeshGraph.ComputeTopology creates for its sides. Which
 * teams may walk on it is a bit mask, bit t for team t; a team id outside 0..31 may pass only when
 * every team may. PassableTo follows the edges through passable neighbours, and caches what it
 * finds until the next AddEdge or mask change on any node. Serialize writes the type, the mask and
 * the vertex indices into a storage folder, and Deserialize reads them back.
 */
using System.Collections.Generic;

namespace Pathfinding
{
    public class ConvexPolygonNode : ISerializable
    {
        public const int ALL_TEAMS = ~0;

        /// <summary>
        /// A point this far outside a side, or less, still counts as inside the polygon.
        /// </summary>
        public const float EPSILON = 0.0001f;

        /// <summary>
        /// How far ClosestInsidePoint moves a point from the polygon side toward the centre, so
        /// that the point it returns lies strictly inside.
        /// </summary>
        public const float INSIDE_OFFSET = 0.001f;

        const string FN_TYPE = "type";
        const string FN_PASSABLE_TEAMS = "passableTeams";
        const string FN_VERTICES = "vertices";
        const string FN_VERTEX = "v";

        /// <summary>
        /// Raised by every AddEdge and mask change, on any node; a reachability cache built under
        /// another value is stale.
        /// </summary>
        static int sTopologyVersion = 0;

        readonly List<int> vertexIDs = new List<int>();
        readonly List<Edge> edges = new List<Edge>();
        int passableTeams = ALL_TEAMS;

        int reachableVersion = -1;
        Dictionary<int, HashSet<ConvexPolygonNode>> reachable = new Dictionary<int, HashSet<ConvexPolygonNode>>();

        public ConvexPolygonNode(VerticesSource vs)
        {
            VerticesSource = vs;
        }

        public ConvexPolygonNode(VerticesSource vs, params int[] vertexIDs)
            : this(vs)
        {
            this.vertexIDs.AddRange(vertexIDs);
        }

        public VerticesSource VerticesSource {
            get;
            private set;
        }

        public NodeType Type {
            get;
            set;
        }

        public int PassableTeams {
            get {
                return passableTeams;
            }
            set {
                passableTeams = value;
                ++sTopologyVersion;
            }
        }

        public int Count {
            get {
                return vertexIDs.Count;
            }
        }

        public int VertexID(int i)
        {
            return vertexIDs[i];
        }

        public Geom2d.Vector Point(int i)
        {
            return VerticesSource[vertexIDs[i]];
        }

        /// <summary>
        /// The mean of the corners, which lies inside a convex polygon.
        /// </summary>
        public Geom2d.Vector Center()
        {
            var sum = Geom2d.Vector.Zero;
            for (int i = 0; i < vertexIDs.Count; ++i) {
                sum += Point(i);
            }
            return vertexIDs.Count > 0 ? sum / vertexIDs.Count : sum;
        }

        public Geom2d.Rect Bounds {
            get {
                var bounds = Geom2d.Rect.Empty;
                for (int i = 0; i < vertexIDs.Count; ++i) {
                    bounds.Union(Point(i));
                }
                return bounds;
            }
        }

        public int EdgesCount {
            get {
                return edges.Count;
            }
        }

        public Edge Edge(int i)
        {
            return edges[i];
        }

        public void AddEdge(Edge edge)
        {
            edges.Add(edge);
            ++sTopologyVersion;
        }

        public bool Passable(int teamID)
        {
            if (teamID < 0 || teamID > 31) {
                return passableTeams == ALL_TEAMS;
            }
            return (passableTeams & (1 << teamID)) != 0;
        }

        /// <summary>
        /// True when other is passable for the team and is this node or can be reached from it
        /// through edges whose nodes are all passable for the team. This node itself need not be
        /// passable, so a unit standing on a closed node can still walk off it.
        /// </summary>
        public bool PassableTo(int teamID, ConvexPolygonNode other)
        {
            if (other == null || !other.Passable(teamID)) {
                return false;
            }
            if (other == this) {
                return true;
            }
            return Reachable(teamID).Contains(other);
        }

        HashSet<ConvexPolygonNode> Reachable(int teamID)
        {
            if (reachableVersion != sTopologyVersion) {
                reachable.Clear();
                reachableVersion = sTopologyVersion;
            }

            HashSet<ConvexPolygonNode> set;
            if (reachable.TryGetValue(teamID, out set)) {
                return set;
            }

            // Breadth-first walk over passable neighbours. The set holds the passable nodes
            // found; this node is walked from but is a member only when passable itself.
            set = new HashSet<ConvexPolygonNode>();
            var queue = new Queue<ConvexPolygonNode>();
            bool selfPassable = Passable(teamID);
            if (selfPassable) {
                set.Add(this);
            }
            queue.Enqueue(this);
            while (queue.Count > 0) {
                var node = queue.Dequeue();
                for (int i = 0; i < node.edges.Count; ++i) {
                    var next = node.edges[i].Neighbour;
                    if (next != null && next.Passable(teamID) && set.Add(next)) {
                        queue.Enqueue(next);
                    }
                }
            }

            if (selfPassable) {
                // Every passable node of the set reaches exactly the same set, so they share it.
                foreach (var node in set) {
                    if (node.reachableVersion != sTopologyVersion) {
                        node.reachable.Clear();
                        node.reachableVersion = sTopologyVersion;
                    }
                    node.reachable[teamID] = set;
                }
            } else {
                reachable[teamID] = set;
            }
            return set;
        }

        /// <summary>
        /// +1 when the corners run counter-clockwise, -1 when clockwise.
        /// </summary>
        float Winding()
        {
            float area2 = 0f;
            for (int i = 0, n = vertexIDs.Count; i < n; ++i) {
                var a = Point(i);
                var b = Point((i + 1) % n);
                area2 += a.x * b.y - b.x * a.y;
            }
            return area2 < 0f ? -1f : 1f;
        }

        static float Cross(Geom2d.Vector a, Geom2d.Vector b)
        {
            return a.x * b.y - a.y * b.x;
        }

        /// <summary>
        /// Whether the point is inside the polygon or on its border, within EPSILON.
        /// </summary>
        public bool IsIntersect(Geom2d.Vector p)
        {
            int n = vertexIDs.Count;
            if (n == 0) {
                return false;
            }
            float winding = Winding();
            for (int i = 0; i < n; ++i) {
                var a = Point(i);
                var side = Point((i + 1) % n) - a;
                // Cross over the side length is the distance from the side's line, positive on the
                // inner side.
                if (winding * Cross(side, p - a) < -EPSILON * side.Magnitude()) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Whether the polygon and the rectangle overlap, touching included: a separating-axis test
        /// over the two rectangle axes and the polygon's side normals.
        /// </summary>
        public bool IsIntersect(Geom2d.Rect rect)
        {
            int n = vertexIDs.Count;
            if (n == 0 || rect.IsEmpty) {
                return false;
            }

            var bounds = Bounds;
            if (bounds.X > rect.X + rect.Width + EPSILON || rect.X > bounds.X + bounds.Width + EPSILON ||
                bounds.Y > rect.Y + rect.Height + EPSILON || rect.Y > bounds.Y + bounds.Height + EPSILON) {
                return false;
            }

            var corners = new Geom2d.Vector[] {
                rect.Pt00,
                new Geom2d.Vector(rect.X + rect.Width, rect.Y),
                rect.Pt11,
                new Geom2d.Vector(rect.X, rect.Y + rect.Height),
            };
            float winding = Winding();
            for (int i = 0; i < n; ++i) {
                var a = Point(i);
                var side = Point((i + 1) % n) - a;
                float limit = -EPSILON * side.Magnitude();
                bool allOutside = true;
                for (int k = 0; k < corners.Length; ++k) {
                    if (winding * Cross(side, corners[k] - a) >= limit) {
                        allOutside = false;
                        break;
                    }
                }
                if (allOutside) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The closest point of a segment to p.
        /// </summary>
        static Geom2d.Vector ClosestOnSegment(Geom2d.Vector a, Geom2d.Vector b, Geom2d.Vector p)
        {
            var d = b - a;
            float len2 = Geom2d.Vector.Dot(d, d);
            if (len2 <= 0f) {
                return a;
            }
            float t = Geom2d.Vector.Dot(p - a, d) / len2;
            t = t < 0f ? 0f : (t > 1f ? 1f : t);
            return a + t * d;
        }

        /// <summary>
        /// A point inside the polygon returns unchanged with inside set. Any other point returns as
        /// the closest point of the polygon's border, moved INSIDE_OFFSET (at most half way) toward
        /// the centre, with inside cleared. An empty polygon returns the point with inside cleared.
        /// </summary>
        public Geom2d.Vector ClosestInsidePoint(Geom2d.Vector p, out bool inside)
        {
            inside = false;
            int n = vertexIDs.Count;
            if (n == 0) {
                return p;
            }
            if (IsIntersect(p)) {
                inside = true;
                return p;
            }

            var best = Point(0);
            float bestDist2 = float.MaxValue;
            for (int i = 0; i < n; ++i) {
                var q = ClosestOnSegment(Point(i), Point((i + 1) % n), p);
                var dq = q - p;
                float dist2 = Geom2d.Vector.Dot(dq, dq);
                if (dist2 < bestDist2) {
                    bestDist2 = dist2;
                    best = q;
                }
            }

            var toCenter = Center() - best;
            float len = toCenter.Magnitude();
            if (len > 0f) {
                float step = len * 0.5f < INSIDE_OFFSET ? len * 0.5f : INSIDE_OFFSET;
                best += (step / len) * toCenter;
            }
            return best;
        }

        public void Serialize(StorageFolder to)
        {
            to.AddItem(new StorageInt(FN_TYPE, (int)Type));
            to.AddItem(new StorageInt(FN_PASSABLE_TEAMS, passableTeams));
            var folder = new StorageFolder(FN_VERTICES);
            for (int i = 0; i < vertexIDs.Count; ++i) {
                folder.AddItem(new StorageInt(FN_VERTEX, vertexIDs[i]));
            }
            to.AddItem(folder);
        }

        /// <summary>
        /// Replaces the vertex indices; edges are left as they are. A missing mask reads as every
        /// team passing, a missing type as Plain.
        /// </summary>
        public void Deserialize(StorageFolder from)
        {
            Type = (NodeType)from.GetItemAsInt(FN_TYPE);
            PassableTeams = int.Parse(from.GetItemAsString(FN_PASSABLE_TEAMS, ALL_TEAMS.ToString()),
                System.Globalization.CultureInfo.InvariantCulture);
            vertexIDs.Clear();
            var folder = from.GetFolder(FN_VERTICES);
            if (folder == null) {
                Log.e("ConvexPolygonNode.Deserialize vertices are missing");
                return;
            }
            foreach (StorageItem item in folder.Items) {
                vertexIDs.Add(int.Parse(item.asString(), System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
