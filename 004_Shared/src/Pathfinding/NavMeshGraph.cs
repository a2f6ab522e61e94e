/*
 * Holds the walkable-area map as a list of convex polygon nodes over one vertex source, and
 * rebuilds a spatial grid whenever that source is set through the property. ComputeTopology must
 * run after the nodes are added: it registers each node in the grid and creates the edges that
 * link neighbouring nodes, and the grid lookups depend on both. Deserialize loads vertices and
 * then nodes, and runs ComputeTopology itself; Serialize writes the same folder layout. The
 * random-point helpers pick a node uniformly and clamp the chosen point inside it.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;

namespace Pathfinding
{
    public class NavMeshGraph : ISerializable, INavMeshGraph
    {
        /// <summary>
        /// Shrinks the radius used when an outside point is projected onto the circle, so the point
        /// lands slightly inside the rim rather than exactly on it.
        /// </summary>
        public static float EPSILON = 0.0001f;

        const string FN_VERTICES_SOURCE = "verticesSource";
        const string FN_NODES = "nodes";

        VerticesSource verticesSource = null;
        public VerticesSource VerticesSource {
            get {
                return verticesSource;
            }
            private set {
                verticesSource = value;
                if (verticesSource != null) {
                    // The grid covers the vertex bounds grown by Inflate(0.9f, 0.9f). Replacing
                    // the source discards the old grid, so ComputeTopology has to run again to
                    // fill the new one.
                    Grid = new NavMeshGrid(verticesSource.Bounds.Inflate(0.9f, 0.9f));
                }
            }
        }

        public NavMeshGrid Grid {
            get;
            private set;
        }

        /// <summary>
        /// The agent radius this graph was built for; NavMeshGraphSet keeps it equal to the graph's
        /// key.
        /// </summary>
        public float Size {
            get;
            set;
        }

        public int NodesCount {
            get {
                return nodes.Count;
            }
        }

        List<ConvexPolygonNode> nodes;

        public NavMeshGraph(VerticesSource vs) : this(vs, new List<ConvexPolygonNode>())
        {
        }

        public NavMeshGraph(VerticesSource vs, List<ConvexPolygonNode> nodes)
        {
            this.nodes = nodes;
            // Assigned through the property so that the grid is built; a null source leaves Grid
            // null until AddNode takes a vertex source from the first node.
            VerticesSource = vs;
        }

        public void AddNode(ConvexPolygonNode node)
        {
            nodes.Add(node);
            if (verticesSource == null) {
                // Assigns the property, so taking the node's vertex source here also creates a
                // grid.
                VerticesSource = node.VerticesSource;
            }
        }

        public void RemoveNode(ConvexPolygonNode node)
        {
            // Only removes the node from the list; its grid entry and any edges that link
            // neighbours to it stay as they are.
            nodes.Remove(node);
        }

        /// <summary>
        /// Visits nodes in insertion order and stops at the first callback that returns false; the
        /// callback must not add or remove nodes while the loop runs.
        /// </summary>
        public void Loop(Func<ConvexPolygonNode, bool> action)
        {
            foreach (var node in nodes) {
                if (!action(node)) {
                    break;
                }
            }
        }

        public void ComputeTopology()
        {
            Stopwatch stopWatch = new Stopwatch();
            stopWatch.Start();

            // Keys each edge by its vertex ID pair regardless of direction, so a side shared by
            // two polygons maps to one entry that lists both nodes.
            var edgesSharing = new Dictionary<UnorderedIndexPair, List<ConvexPolygonNode>>();
            var vertexSharing = new Dictionary<int, List<ConvexPolygonNode>>();
            Loop((ConvexPolygonNode node) => {
                for (int i = 0; i < node.Count; ++i) {
                    var i1 = node.VertexID(i);
                    // The modulo closes the polygon: in a triangle, i = 2 pairs vertex 2 with
                    // vertex 0.
                    var i2 = node.VertexID((i + 1) % node.Count);
                    var pair = new UnorderedIndexPair(i1, i2);
                    if (edgesSharing.ContainsKey(pair)) {
                        edgesSharing[pair].Add(node);
                    } else {
                        edgesSharing[pair] = new List<ConvexPolygonNode> {
                            node
                        };
                    }

                    if (vertexSharing.ContainsKey(i1)) {
                        vertexSharing[i1].Add(node);
                    } else {
                        vertexSharing[i1] = new List<ConvexPolygonNode> {
                            node
                        };
                    }
                }

                Grid.AddNode(node);
                return true;
            });

            foreach (var sharingPair in edgesSharing) {
                var firstNode = sharingPair.Value[0];
                var firstIdx = sharingPair.Key.First;
                var secondIdx = sharingPair.Key.Second;
                // Turns the edge direction by a right angle to get a normal. If the normal points
                // away from the first node's centre, it is flipped and the indices are swapped.
                // Example: First (0,0), Second (1,0), centre (0.5,1) gives direction (-1,0) and
                // normal (0,1); the dot product is 1, so nothing changes.
                var edgeDir = firstNode.VerticesSource[firstIdx] - firstNode.VerticesSource[secondIdx];
                var normal = new Geom2d.Vector(edgeDir.y, -edgeDir.x).Normalized();
                if (Geom2d.Vector.Dot(normal, firstNode.Center() - firstNode.VerticesSource[firstIdx]) < 0f) {
                    normal = -normal;
                    var tmp = firstIdx;
                    firstIdx = secondIdx;
                    secondIdx = tmp;
                }

                // An edge used by one node has no neighbour. An edge used by two nodes gets an
                // Edge on each side, the second with reversed indices so that it faces its own
                // node. Edges shared by three or more nodes get no Edge at all.
                if (sharingPair.Value.Count == 1) {
                    var edge = new Edge(sharingPair.Value[0].VerticesSource, firstIdx, secondIdx, sharingPair.Value[0]);
                    sharingPair.Value[0].AddEdge(edge);
                } else if (sharingPair.Value.Count == 2) {
                    sharingPair.Value[0].AddEdge(new Edge(sharingPair.Value[0].VerticesSource, firstIdx, secondIdx, sharingPair.Value[0], sharingPair.Value[1]));
                    sharingPair.Value[1].AddEdge(new Edge(sharingPair.Value[0].VerticesSource, secondIdx, firstIdx, sharingPair.Value[1], sharingPair.Value[0]));
                }
            }

            stopWatch.Stop();

            // Logs the elapsed time in seconds.
            Log.d("COMPUTE TOPOLOGY TIME {0}", stopWatch.ElapsedMilliseconds / 1000.0f);
        }

        public ConvexPolygonNode NodeForPoint(Geom2d.Vector pos)
        {
            return Grid.NodeForPoint(pos);
        }

        public ConvexPolygonNode ClosestNodeForPointSafe(int teamID, ref Geom2d.Vector position)
        {
            ConvexPolygonNode node = null;
            // Replaces the caller's position with the closest passable point the grid finds for
            // the team, and returns the node the grid reports for that point.
            position = Grid.ClosestPassablePoint(teamID, position, out node);
            return node;
        }

        /// <summary>
        /// Inside circle c, a target in a node that currentNode can pass to is returned unchanged.
        /// Otherwise the method scans the team boundary edges of every reachable node. It keeps the
        /// in-circle point closest to the target, clamped into its node, by the smallest squared
        /// distance. A target outside the circle is first moved onto the rim and then handled by a
        /// recursive call.
        /// </summary>
        public Geom2d.Vector ClosestPassablePointToPointInsideCircle(int teamID, Geom2d.Vector point, ConvexPolygonNode currentNode, Geom2d.Circle c, out ConvexPolygonNode node)
        {
            Geom2d.Vector res = Geom2d.Vector.Zero;
            node = null;
            var desNode = NodeForPoint(point);
            if (c.Intersect(point)) {
                if (desNode != null && currentNode.PassableTo(teamID, desNode)) {
                    node = desNode;
                    res = point;
                } else {
                    float minDist = float.MaxValue;
                    ConvexPolygonNode closestNode = null;
                    Geom2d.Vector closestPoint = Geom2d.Vector.Zero;
                    foreach (var sn in nodes) {
                        if (currentNode.PassableTo(teamID, sn)) {
                            for (int i = 0; i < sn.EdgesCount; ++i) {
                                var edge = sn.Edge(i);
                                if (edge.IsBoundary(teamID)) {
                                    bool isIntersect;
                                    Geom2d.Vector intersectPoint = edge.ClosestPointInsideCircle(point, c, out isIntersect);
                                    bool success;
                                    // The clamp runs before the isIntersect check, so the distance
                                    // is measured to the clamped point.
                                    intersectPoint = sn.ClosestInsidePoint(intersectPoint, out success);
                                    if (isIntersect) {
                                        // Squared distance keeps the same ordering without a
                                        // square root.
                                        var dist = (point - intersectPoint).Magnitude2();
                                        if (dist < minDist) {
                                            closestNode = sn;
                                            closestPoint = intersectPoint;
                                            minDist = dist;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // At least one reachable boundary edge must meet the circle; otherwise node is
                    // null and res is Zero.
                    DBG.Diagnostics.Assert(closestNode != null);
                    node = closestNode;
                    res = closestPoint;
                }
            } else {
                // Example: centre (0,0), r = 5, target (10,0) gives newPoint (4.9999,0), on the
                // same ray from the centre.
                Geom2d.Vector newPoint = (c.r - EPSILON) * (point - c.Position).Normalized() + c.Position;
                res = ClosestPassablePointToPointInsideCircle(teamID, newPoint, currentNode, c, out desNode);
                node = desNode;
            }

            return res;
        }

        // The interface passes per-call passability data. Nothing in the tree calls these members
        // or builds such data, and the graph keeps passability on its nodes (PassableTeams), so
        // the data is not applied: both forward to the methods above.
        ConvexPolygonNode INavMeshGraph.ClosestNodeForPointSafe(int teamID, ref Geom2d.Vector position, Dictionary<float, int[]> passibilityData)
        {
            return ClosestNodeForPointSafe(teamID, ref position);
        }

        Geom2d.Vector INavMeshGraph.ClosestPassablePointToPointInsideCircle(int teamID, Geom2d.Vector point, ConvexPolygonNode currentNode, Geom2d.Circle c, out ConvexPolygonNode node, Dictionary<float, int[]> passibilityData)
        {
            return ClosestPassablePointToPointInsideCircle(teamID, point, currentNode, c, out node);
        }

        public void Serialize(StorageFolder to)
        {
            // The vertex folder is always written, and stays empty when there is no source.
            var vsFolder = new StorageFolder(FN_VERTICES_SOURCE);
            if (verticesSource != null) {
                verticesSource.Serialize(vsFolder);
            }

            to.AddItem(vsFolder);

            var nodesFolder = new StorageFolder(FN_NODES);
            for (int i = 0; i < nodes.Count; ++i) {
                // Node folders are named by their list index.
                var nodeFolder = new StorageFolder(i.ToString());
                nodes[i].Serialize(nodeFolder);
                nodesFolder.AddItem(nodeFolder);
            }

            to.AddItem(nodesFolder);
        }

        public void Deserialize(StorageFolder from)
        {
            var vsFolder = from.GetFolder(FN_VERTICES_SOURCE);
            if (vsFolder == null) {
                Log.e("NavMeshGraph.Deserialize vertices source is missing");
                return;
            }

            var vs = new VerticesSource();
            vs.Deserialize(vsFolder);
            // The property setter builds a fresh grid before any node is added to it.
            VerticesSource = vs;

            // If this folder is missing, the new vertex source and empty grid are kept, but the
            // old nodes are not cleared.
            var nodesFolder = from.GetFolder(FN_NODES);
            if (nodesFolder == null) {
                Log.e("NavMeshGraph.Deserialize nodes is missing");
                return;
            }

            nodes.Clear();
            foreach (StorageFolder folder in nodesFolder.Items) {
                var node = new ConvexPolygonNode(vs);
                node.Deserialize(folder);
                // The vertex source is already set here, so AddNode does not replace it.
                AddNode(node);
            }

            ComputeTopology();
        }

        public Geom2d.Vector RandomPointNearEdge(out ConvexPolygonNode node)
        {
            // Both random helpers need at least one node: with none, Next(0, 0) returns 0 and
            // nodes[0] throws.
            var r = new Random();
            var nodeIdx = r.Next(0, nodes.Count);
            node = nodes[nodeIdx];
            var center = node.Center();
            var randomPoint = center;
            for (int i = 0; i < node.Count; ++i) {
                // Adds a random fraction, from 0 up to 1, of every vertex's offset from the
                // centre. The sum can leave the polygon, which is why the result is clamped
                // inside.
                randomPoint += ((float)r.NextDouble() * (node.Point(i) - center));
            }

            bool success;
            return node.ClosestInsidePoint(randomPoint, out success);
        }

        public Geom2d.Vector RandomPointNearVertex(out ConvexPolygonNode node)
        {
            var r = new Random();
            var nodeIdx = r.Next(0, nodes.Count);
            node = nodes[nodeIdx];
            var pointIdx = r.Next(0, node.Count);
            bool success;
            // Moves the chosen vertex by at most 0.0005 on each axis, then clamps the result into
            // the node.
            return node.ClosestInsidePoint(node.Point(pointIdx) + 0.001f * new Geom2d.Vector((float)r.NextDouble() - 0.5f, (float)r.NextDouble() - 0.5f), out success);
        }
    }
}
