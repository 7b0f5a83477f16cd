using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TbsFramework.Cells
{
    public enum HexGridType
    {
        even_q,
        odd_q,
        even_r,
        odd_r
    }

    /// <summary>
    /// A hexagonal cell. Offset coordinates are (column, row); the cube coordinates (x, y, z) with x + y + z = 0
    /// give distances, neighbours, directions and lines.
    /// </summary>
    public abstract class Hexagon : Cell
    {
        public HexGridType HexGridType = HexGridType.odd_q;

        private static readonly Vector3[] directions =
        {
            new Vector3(1, -1, 0), new Vector3(1, 0, -1), new Vector3(0, 1, -1),
            new Vector3(-1, 1, 0), new Vector3(-1, 0, 1), new Vector3(0, -1, 1)
        };

        public Vector3 CubeCoord
        {
            get
            {
                int col = Mathf.RoundToInt(OffsetCoord.x);
                int row = Mathf.RoundToInt(OffsetCoord.y);
                int x, z;
                switch (HexGridType)
                {
                    case HexGridType.even_q:
                        x = col;
                        z = row - (col + (col & 1)) / 2;
                        break;
                    case HexGridType.odd_r:
                        x = col - (row - (row & 1)) / 2;
                        z = row;
                        break;
                    case HexGridType.even_r:
                        x = col - (row + (row & 1)) / 2;
                        z = row;
                        break;
                    default:
                        x = col;
                        z = row - (col - (col & 1)) / 2;
                        break;
                }
                return new Vector3(x, -x - z, z);
            }
        }

        private static int CubeDistance(Vector3 a, Vector3 b)
        {
            return (int)(Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y) + Mathf.Abs(a.z - b.z)) / 2;
        }

        public override int GetDistance(Cell other)
        {
            var hex = other as Hexagon;
            if (hex == null)
            {
                return int.MaxValue;
            }
            return CubeDistance(CubeCoord, hex.CubeCoord);
        }

        // found once and kept, as the framework keeps them (the grid asks first, with its cells): the game's callers that pass
        // a shorter list (e.g. an area's centre alone) get the cell's neighbours on the grid
        [NonSerialized] private List<Cell> neighbours;

        public override List<Cell> GetNeighbours(List<Cell> cells)
        {
            if (neighbours == null)
            {
                neighbours = new List<Cell>();
                Vector3 cube = CubeCoord;
                foreach (var c in cells)
                {
                    var hex = c as Hexagon;
                    if (hex != null && c != this && CubeDistance(cube, hex.CubeCoord) == 1)
                    {
                        neighbours.Add(c);
                    }
                }
            }
            return new List<Cell>(neighbours);
        }

        public override void CopyFields(Cell newCell)
        {
            base.CopyFields(newCell);
            var hex = newCell as Hexagon;
            if (hex != null)
            {
                hex.HexGridType = HexGridType;
            }
        }

        public Vector3[] getDirectionVectors()
        {
            return (Vector3[])directions.Clone();
        }

        private static List<Cell> GridCells()
        {
            if (ReferenceManager.instance == null || ReferenceManager.instance.cellGrid == null)
            {
                return new List<Cell>();
            }
            return ReferenceManager.instance.cellGrid.Cells;
        }

        private static Cell FindCell(List<Cell> cells, Vector3 cube)
        {
            foreach (var c in cells)
            {
                var hex = c as Hexagon;
                if (hex != null && hex.CubeCoord == cube)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// The neighbour of this cell in a cube direction (one of getDirectionVectors), null at the edge of the grid.
        /// </summary>
        public Cell getCellInDirection(Vector3 direction)
        {
            return FindCell(GridCells(), CubeCoord + direction);
        }

        /// <summary>
        /// The cube direction of the first step from this cell towards the other one.
        /// </summary>
        public Vector3 GetDirection(Cell other)
        {
            var hex = other as Hexagon;
            if (hex == null || hex == this)
            {
                return Vector3.zero;
            }
            var line = cubeLineDraw(this, hex);
            return line[1] - line[0];
        }

        private static Vector3 CubeRound(float x, float y, float z)
        {
            float rx = Mathf.Round(x);
            float ry = Mathf.Round(y);
            float rz = Mathf.Round(z);
            float dx = Mathf.Abs(rx - x);
            float dy = Mathf.Abs(ry - y);
            float dz = Mathf.Abs(rz - z);
            if (dx > dy && dx > dz)
            {
                rx = -ry - rz;
            }
            else if (dy > dz)
            {
                ry = -rx - rz;
            }
            else
            {
                rz = -rx - ry;
            }
            return new Vector3(rx, ry, rz);
        }

        /// <summary>
        /// The cube coordinates of the cells on the straight line from a to b, both ends included.
        /// </summary>
        public List<Vector3> cubeLineDraw(Hexagon a, Hexagon b)
        {
            Vector3 ca = a.CubeCoord;
            Vector3 cb = b.CubeCoord;
            int n = CubeDistance(ca, cb);
            var ret = new List<Vector3>();
            // a small nudge keeps the line off the edges between two hexes
            float ex = 1e-6f, ey = 2e-6f, ez = -3e-6f;
            for (int i = 0; i <= n; i++)
            {
                float t = n == 0 ? 0f : (float)i / n;
                ret.Add(CubeRound(
                    ca.x + ex + (cb.x - ca.x) * t,
                    ca.y + ey + (cb.y - ca.y) * t,
                    ca.z + ez + (cb.z - ca.z) * t));
            }
            return ret;
        }

        /// <summary>
        /// True when no cell between this one and the other holds a unit or an obstacle.
        /// </summary>
        public bool inLineOfSight(Cell other)
        {
            var hex = other as Hexagon;
            if (hex == null)
            {
                return false;
            }
            var cells = GridCells();
            var line = cubeLineDraw(this, hex);
            for (int i = 1; i < line.Count - 1; i++)
            {
                var c = FindCell(cells, line[i]);
                if (c == null || c.IsTaken || c.IsObsticle)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The cells within radius of center (center excluded), only those in line of sight when fov is set.
        /// </summary>
        public List<Cell> GetCellsInRadius(Cell center, List<Cell> cells, int radius, bool fov = false)
        {
            var ret = new List<Cell>();
            var hexCenter = center as Hexagon;
            if (hexCenter == null)
            {
                return ret;
            }
            foreach (var c in cells)
            {
                if (c == center)
                {
                    continue;
                }
                if (center.GetDistance(c) <= radius && (!fov || hexCenter.inLineOfSight(c)))
                {
                    ret.Add(c);
                }
            }
            return ret;
        }

        public List<Cell> getFOV(Hexagon center, List<Cell> cells, int radius)
        {
            return GetCellsInRadius(center, cells, radius, true);
        }

        /// <summary>
        /// The cells on the six straight lines out of center, up to range cells; with fov a line stops at the first taken cell.
        /// </summary>
        public List<Cell> getDiagonalCells(Cell center, List<Cell> cells, int range, bool fov)
        {
            var ret = new List<Cell>();
            var hexCenter = center as Hexagon;
            if (hexCenter == null)
            {
                return ret;
            }
            foreach (var dir in directions)
            {
                Vector3 cube = hexCenter.CubeCoord;
                for (int i = 1; i <= range; i++)
                {
                    cube += dir;
                    var c = FindCell(cells, cube);
                    if (c == null || c.IsObsticle)
                    {
                        break;
                    }
                    ret.Add(c);
                    if (fov && c.IsTaken)
                    {
                        break;
                    }
                }
            }
            return ret;
        }

        public virtual void highlightHazard()
        {
        }

        public virtual void dehighlightHazard()
        {
        }
    }
}
