/*
 * Holds one navigation-mesh graph per agent radius, kept in ascending radius order, and saves and
 * loads them through a storage folder tree. Serialize writes each entry as a folder holding a
 * radius float and a graph subfolder, and Deserialize rebuilds the dictionary from those folders.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Pathfinding
{
    public class NavMeshGraphSet : ISerializable, INavMeshGraphSet
    {
        public SortedDictionary<float, NavMeshGraph> Graphs = new SortedDictionary<float, NavMeshGraph>();
        public const string FN_RADIUS     = "radius";
        public const string FN_GRAPH      = "graph";
        public const string FN_ITEM       = "item";

        public NavMeshGraphSet()
        {
        }

        /// <summary>
        /// The graphs in ascending radius order. Each graph's Size is set to its key first, since
        /// Graphs is a public field that may be filled directly.
        /// </summary>
        public Shared.DowncastEnumerable<INavMeshGraph> MeshGraphs
        {
            get
            {
                foreach (var it in Graphs)
                {
                    it.Value.Size = it.Key;
                }
                return Shared.DowncastEnumerable<INavMeshGraph>.Build(Graphs.Values);
            }
        }

        public int GraphsCount
        {
            get { return Graphs.Count; }
        }

        public void Deserialize(StorageFolder from)
        {
            // Replaces any graphs already loaded. Items that are not folders are skipped, and if
            // two folders carry the same radius the later one wins.
            Graphs = new SortedDictionary<float, NavMeshGraph>();
            foreach (var item_it in from.Items)
            {
                var item = item_it as StorageFolder;
                if (item != null)
                {
                    var radius = item.GetItemAsFloat(FN_RADIUS);
                    var graph = new NavMeshGraph(null);
                    graph.Size = radius;
                    graph.Deserialize(item.GetFolder(FN_GRAPH));
                    Graphs[radius] = graph;
                }
            }
        }

        public void Serialize(StorageFolder to)
        {
            foreach (var it in Graphs)
            {
                var folder = new StorageFolder(FN_ITEM);
                var graph_shore = new StorageFolder(FN_GRAPH);
                it.Value.Serialize(graph_shore);
                folder.AddItem(new StorageFloat(FN_RADIUS, it.Key));
                folder.AddItem(graph_shore);
                to.AddItem(folder);
            }
        }
    }
}
