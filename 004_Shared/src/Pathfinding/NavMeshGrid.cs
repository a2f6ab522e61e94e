/*
 * Buckets navigation polygons into a uniform grid of 1×1 cells over a fixed rectangle, so point
 * queries only test the few polygons that overlap one cell. AddNode registers a polygon in every
 * cell its bounds touch and whose square it intersects. NodeForPoint checks the single cell under
 * a point. ClosestPassablePoint searches the cell under the point and then square rings of cells
 * around it for the nearest point inside a polygon the team may pass. A shared visited table,
 * cleared by each search, ensures a polygon spanning many cells is tested only once per search.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pathfinding
{
    public class NavMeshGrid
    {
        public const float GRID_SIZE = 1f;
        public Geom2d.Rect Bounds { get; private set; }
        private int columns;
        private int rows;
        private Cell[] cells;

        public int Columns
        {
            get { return columns; }
        }

        public int Rows
        {
            get { return rows; }
        }

        private Dictionary<ConvexPolygonNode, bool> visitedNodes = new Dictionary<ConvexPolygonNode, bool>();

        public NavMeshGrid(Geom2d.Rect bounds)
        {
            Bounds = bounds;
            // Column and row counts round up so the last partial strip still gets cells: a width
            // of 10.5 gives 11 columns.
            columns = (int)System.Math.Ceiling((float)(Bounds.Width / GRID_SIZE));
            rows = (int)System.Math.Ceiling((float)(Bounds.Height / GRID_SIZE));
            // Cells are stored row-major at index x + columns * y, and each starts with a null
            // list meaning empty.
            cells = new Cell[columns * rows];
        }

        public void AddNode(ConvexPolygonNode node)
        {
            var bounds = node.Bounds;

            int minColumn, minRow, maxColumn, maxRow;

            // Only cells between the cells of the two bounds corners are checked, and a polygon is
            // kept in a cell only if it really intersects that cell's square.
            CellXY(bounds.Pt00, out minColumn, out minRow, true);
            CellXY(bounds.Pt11, out maxColumn, out maxRow, true);
            for (var y = minRow; y <= maxRow; ++y)
            {
                for (var x = minColumn; x <= maxColumn; ++x)
                {
                    var cell_rect = CellRect(x, y);
                    if (node.IsIntersect(cell_rect))
                    {
                        // Calling Add through the array element changes the stored struct itself;
                        // a copy held in a local would lose the newly created list.
                        cells[x + columns * y].Add(node);
                    }
                }
            }
        }

        public void CellXY(Geom2d.Vector p, out int x, out int y, bool clamp = false)
        {
            // The cast truncates toward zero, so with bounds starting at 0 a point at x 2.7 falls
            // in column 2, and one at -0.5 also gives column 0. With clamp set, results are pinned
            // into the grid.
            x = (int)((p.x - Bounds.pt00.x) / GRID_SIZE);
            y = (int)((p.y - Bounds.pt00.y) / GRID_SIZE);
            if (clamp)
            {
                x = System.Math.Max(System.Math.Min(x, columns - 1), 0);
                y = System.Math.Max(System.Math.Min(y, rows - 1), 0);
            }
        }

        public Geom2d.Rect CellRect(int x, int y)
        {
            return new Geom2d.Rect(
                    Bounds.pt00.x + GRID_SIZE * x,
                    Bounds.pt00.y + GRID_SIZE * y,
                    GRID_SIZE,
                    GRID_SIZE
                    );
        }

        public bool CellContainsNode(int x, int y, ConvexPolygonNode node)
        {
            if (x < 0 || y < 0 || x >= columns || y >= rows)
                return false;

            List<ConvexPolygonNode> n = cells[x + columns * y].Nodes;
            return n != null && n.Contains(node);
        }

        /// <summary>
        /// Per-cell polygon list; Nodes stays null until the first Add.
        /// </summary>
        struct Cell
        {
            public List<ConvexPolygonNode> Nodes;

            public void Add(ConvexPolygonNode n)
            {
                if (Nodes == null)
                    Nodes = new List<ConvexPolygonNode>();
                Nodes.Add(n);
            }

            public ConvexPolygonNode NodeForPoint(Geom2d.Vector pos)
            {
                if (Nodes != null)
                {
                    for (int i = 0, cnt = Nodes.Count; i < cnt; ++i)
                    {
                        // Returns the first listed polygon that contains the point, in insertion
                        // order.
                        if (Nodes[i].IsIntersect(pos))
                            return Nodes[i];
                    }
                }

                return null;
            }

            public bool ClosestPoint(int teamID, Dictionary<ConvexPolygonNode, bool> visitedNodes, Geom2d.Vector pos, ref ConvexPolygonNode node, ref float sqrDist, ref Geom2d.Vector closestPos)
            {
                NavMeshGrid.last_cells++;
                if (Nodes != null)
                {
                    for (int i = 0, cnt = Nodes.Count; i < cnt; ++i)
                    {
                        var other_node = Nodes[i];
                        // Polygons already seen in this search are skipped and the rest are
                        // marked, so one spanning several cells is measured only once.
                        if (visitedNodes.ContainsKey(other_node))
                            continue;
                        visitedNodes[other_node] = true;
                        if (other_node.Passable(teamID))
                        {
                            bool maximumPointFound;
                            var other_pos = other_node.ClosestInsidePoint(pos, out maximumPointFound);
                            var other_sqrdist = (other_pos - pos).Magnitude2();
                            // Only a strictly smaller squared distance replaces the best, so ties
                            // keep the earlier polygon.
                            if (other_sqrdist < sqrDist)
                            {
                                sqrDist = other_sqrdist;
                                node = other_node;
                                closestPos = other_pos;
                            }

                            // Stops scanning this cell once ClosestInsidePoint reports
                            // maximumPointFound; when this happens in the first cell, the caller
                            // skips the ring search.
                            if (maximumPointFound)
                                return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Counts cells scanned by ClosestPoint; it is reset at the start of each
        /// ClosestPassablePoint call.
        /// </summary>
        static int last_cells = 0;
        public ConvexPolygonNode NodeForPoint(Geom2d.Vector pos)
        {
            int x, y;
            CellXY(pos, out x, out y);
            // Points outside the grid give null rather than a clamped cell.
            if (x < 0 || y < 0 || x >= columns || y >= rows)
                return null;

            return cells[x + columns * y].NodeForPoint(pos);
        }

        public Geom2d.Vector ClosestPassablePoint(int teamID, Geom2d.Vector pos, out ConvexPolygonNode node)
        {
            last_cells = 0;
            int x, y;
            // Clamping makes a point outside the grid start its search from the nearest edge cell.
            CellXY(pos, out x, out y, true);
            node = null;
            // If no passable polygon is found anywhere, node stays null and the input point is
            // returned unchanged.
            float sqrDist = float.MaxValue;
            var closestPos = pos;
            bool found = false;

            visitedNodes.Clear();
            if (x >= 0 && y >= 0 && x < columns && y < rows)
                found = cells[x + columns * y].ClosestPoint(teamID, visitedNodes, pos, ref node, ref sqrDist, ref closestPos);

            if (!found)
            {
                visitedNodes.Clear();
                int maxc = System.Math.Max(rows, columns);
                // Ring levelc is the border of the square from (x - levelc, y - levelc) to (x +
                // levelc, y + levelc): the top and bottom rows in full, then the left and right
                // columns without their corners.
                for (int levelc = 1; levelc < maxc; ++levelc)
                {
                    var xleft = x - levelc;
                    var xright = xleft + 2 * levelc;
                    var ytop = y - levelc;
                    var ybottom = ytop + 2 * levelc;
                    for (int xc = xleft, yc = ytop; xc <= xright; ++xc)
                    {
                        if (xc >= 0 && yc >= 0 && xc < columns && yc < rows)
                            cells[xc + columns * yc].ClosestPoint(teamID, visitedNodes, pos, ref node, ref sqrDist, ref closestPos);
                    }
                    for (int xc = xleft, yc = ybottom; xc <= xright; ++xc)
                    {
                        if (xc >= 0 && yc >= 0 && xc < columns && yc < rows)
                            cells[xc + columns * yc].ClosestPoint(teamID, visitedNodes, pos, ref node, ref sqrDist, ref closestPos);
                    }

                    for (int xc = xleft, yc = ytop + 1; yc < ybottom; ++yc)
                    {
                        if (xc >= 0 && yc >= 0 && xc < columns && yc < rows)
                            cells[xc + columns * yc].ClosestPoint(teamID, visitedNodes, pos, ref node, ref sqrDist, ref closestPos);
                    }
                    for (int xc = xright, yc = ytop + 1; yc < ybottom; ++yc)
                    {
                        if (xc >= 0 && yc >= 0 && xc < columns && yc < rows)
                            cells[xc + columns * yc].ClosestPoint(teamID, visitedNodes, pos, ref node, ref sqrDist, ref closestPos);
                    }

                    // Stops once the ring lies farther out than the best match. With a best
                    // squared distance of 4, rings 1 and 2 continue (1 and 4 are not greater than
                    // 4), and the search ends after ring 3, since 3 * 3 = 9 > 4.
                    if (levelc * GRID_SIZE * (levelc * GRID_SIZE) > sqrDist)
                        break;
                }

                visitedNodes.Clear();
            }

            return closestPos;
        }
        public int NodesCount(int x, int y)
        {
            // Indexes the cell directly, so x must lie in 0..Columns-1 and y in 0..Rows-1.
            List<ConvexPolygonNode> n = cells[x + columns * y].Nodes;
            return n != null ? n.Count : 0;
        }
    }
}
