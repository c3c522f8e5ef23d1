// Plain stand-in for the Apex library's world geometry (Apex.WorldGeometry): one flat, walkable grid over the map (plus the grids of any GridComponents), its cells, obstacles and layer settings.
using System;
using System.Collections.Generic;
using Apex.Common;
using Apex.LoadBalancing;
using Apex.PathFinding;
using UnityEngine;

namespace Apex.WorldGeometry
{
    public interface IPositioned
    {
        Vector3 position { get; }
    }

    public interface IGridCell : IPositioned
    {
    }

    public interface IGrid
    {
        float cellSize { get; }

        /// <summary>
        /// The area the grid covers; its height is the ground height.
        /// </summary>
        Bounds bounds { get; }

        bool Contains(Vector3 position);

        /// <summary>
        /// The cell under the position; outside the grid, the nearest border cell.
        /// </summary>
        Cell GetCell(Vector3 position);

        /// <summary>
        /// Calls the action for every cell whose centre is within radius of the position (on the
        /// ground plane).
        /// </summary>
        void Apply(Vector3 position, float radius, Action<Cell> action);
    }

    /// <summary>
    /// A square of ground in a grid. Every cell of these flat grids is walkable.
    /// </summary>
    public class Cell : IGridCell, IPathNode
    {
        private readonly FlatGrid _grid;

        internal Cell(FlatGrid grid, int x, int z, Vector3 position)
        {
            _grid = grid;
            matrixPosX = x;
            matrixPosZ = z;
            this.position = position;
        }

        public Vector3 position { get; private set; }

        public int matrixPosX { get; private set; }

        public int matrixPosZ { get; private set; }

        public bool IsWalkableToAll()
        {
            return true;
        }

        public bool IsWalkable(AttributeMask attributes)
        {
            return true;
        }

        /// <summary>
        /// The cell dx columns and dz rows away, or null outside the grid.
        /// </summary>
        public Cell GetNeighbour(int dx, int dz)
        {
            return _grid.GetCellAt(matrixPosX + dx, matrixPosZ + dz);
        }
    }

    /// <summary>
    /// A level grid of sizeX by sizeZ cells whose corner is at origin. Cells are made when first
    /// asked for.
    /// </summary>
    public class FlatGrid : IGrid
    {
        private readonly Vector3 _origin;
        private readonly int _sizeX;
        private readonly int _sizeZ;
        private readonly float _cellSize;
        private readonly Dictionary<long, Cell> _cells = new Dictionary<long, Cell>();

        public FlatGrid(Vector3 center, int sizeX, int sizeZ, float cellSize)
        {
            _sizeX = Math.Max(1, sizeX);
            _sizeZ = Math.Max(1, sizeZ);
            _cellSize = cellSize;
            _origin = new Vector3(center.x - _sizeX * cellSize * 0.5f, center.y, center.z - _sizeZ * cellSize * 0.5f);
        }

        public float cellSize
        {
            get { return _cellSize; }
        }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(_sizeX * _cellSize, 0f, _sizeZ * _cellSize);
                return new Bounds(_origin + size * 0.5f, size);
            }
        }

        public bool Contains(Vector3 position)
        {
            return position.x >= _origin.x && position.x < _origin.x + _sizeX * _cellSize
                && position.z >= _origin.z && position.z < _origin.z + _sizeZ * _cellSize;
        }

        public Cell GetCell(Vector3 position)
        {
            int x = Mathf.Clamp(Mathf.FloorToInt((position.x - _origin.x) / _cellSize), 0, _sizeX - 1);
            int z = Mathf.Clamp(Mathf.FloorToInt((position.z - _origin.z) / _cellSize), 0, _sizeZ - 1);
            return GetCellAt(x, z);
        }

        internal Cell GetCellAt(int x, int z)
        {
            if (x < 0 || z < 0 || x >= _sizeX || z >= _sizeZ)
            {
                return null;
            }

            long key = ((long)x << 32) | (uint)z;
            Cell cell;
            if (!_cells.TryGetValue(key, out cell))
            {
                var center = new Vector3(_origin.x + (x + 0.5f) * _cellSize, _origin.y, _origin.z + (z + 0.5f) * _cellSize);
                cell = new Cell(this, x, z, center);
                _cells.Add(key, cell);
            }

            return cell;
        }

        public void Apply(Vector3 position, float radius, Action<Cell> action)
        {
            foreach (var cell in GetCells(new Bounds(position, new Vector3(radius * 2f, 0f, radius * 2f))))
            {
                var d = cell.position - position;
                d.y = 0f;
                if (d.sqrMagnitude <= radius * radius)
                {
                    action(cell);
                }
            }
        }

        /// <summary>
        /// The cells whose squares overlap the bounds on the ground plane.
        /// </summary>
        internal IEnumerable<Cell> GetCells(Bounds area)
        {
            int minX = Math.Max(0, Mathf.FloorToInt((area.min.x - _origin.x) / _cellSize));
            int minZ = Math.Max(0, Mathf.FloorToInt((area.min.z - _origin.z) / _cellSize));
            int maxX = Math.Min(_sizeX - 1, Mathf.FloorToInt((area.max.x - _origin.x) / _cellSize));
            int maxZ = Math.Min(_sizeZ - 1, Mathf.FloorToInt((area.max.z - _origin.z) / _cellSize));
            for (int x = minX; x <= maxX; x++)
            {
                for (int z = minZ; z <= maxZ; z++)
                {
                    yield return GetCellAt(x, z);
                }
            }
        }
    }

    /// <summary>
    /// Finds the grid at a position: the grid of an initialized GridComponent there, else the flat
    /// map grid.
    /// </summary>
    public class GridManager
    {
        // The map grid: 4096 by 4096 units at ground height 0, in cells of 2 units.
        private const float MapCellSize = 2f;
        private const int MapCells = 2048;

        private static GridManager _instance;

        static GridManager()
        {
            // A reset of the engine's scenes forgets the grids of the destroyed GridComponents.
            EngineLoop.ResetHooks += () => _instance = null;
        }

        private readonly FlatGrid _mapGrid = new FlatGrid(Vector3.zero, MapCells, MapCells, MapCellSize);
        private readonly List<IGrid> _grids = new List<IGrid>();
        private readonly List<GridComponent> _gridComponents = new List<GridComponent>();

        public static GridManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GridManager();
                }

                return _instance;
            }
        }

        public IGrid GetGrid(Vector3 position)
        {
            for (int i = 0; i < _grids.Count; i++)
            {
                if (_grids[i].Contains(position))
                {
                    return _grids[i];
                }
            }

            return _mapGrid.Contains(position) ? _mapGrid : null;
        }

        public IEnumerable<Cell> GetCells(Bounds area)
        {
            var grids = new List<IGrid>(_grids);
            grids.Add(_mapGrid);
            foreach (var grid in grids)
            {
                var flat = grid as FlatGrid;
                if (flat == null || !OverlapsOnGround(flat.bounds, area))
                {
                    continue;
                }

                foreach (var cell in flat.GetCells(area))
                {
                    yield return cell;
                }
            }
        }

        public IEnumerable<GridComponent> GetGridComponents(Bounds area)
        {
            var result = new List<GridComponent>();
            for (int i = 0; i < _gridComponents.Count; i++)
            {
                if (OverlapsOnGround(_gridComponents[i].area, area))
                {
                    result.Add(_gridComponents[i]);
                }
            }

            return result;
        }

        internal void RegisterGrid(IGrid grid)
        {
            if (!_grids.Contains(grid))
            {
                _grids.Add(grid);
            }
        }

        internal void UnregisterGrid(IGrid grid)
        {
            _grids.Remove(grid);
        }

        internal void RegisterGridComponent(GridComponent component)
        {
            if (!_gridComponents.Contains(component))
            {
                _gridComponents.Add(component);
            }
        }

        internal void UnregisterGridComponent(GridComponent component)
        {
            _gridComponents.Remove(component);
        }

        private static bool OverlapsOnGround(Bounds a, Bounds b)
        {
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.z <= b.max.z && a.max.z >= b.min.z;
        }
    }

    public enum NeighbourPosition
    {
        Left,
        Right
    }

    /// <summary>
    /// A grid area placed in the scene: sizeX by sizeZ cells of cellSize, centred on the object. Its
    /// grid exists between Initialize and Disable.
    /// </summary>
    public class GridComponent : MonoBehaviour
    {
        public int sizeX = 16;
        public int sizeZ = 16;
        public float cellSize = 2f;

        public IGrid grid { get; private set; }

        internal Bounds area
        {
            get
            {
                var size = new Vector3(sizeX * cellSize, 0f, sizeZ * cellSize);
                return new Bounds(transform.position, size);
            }
        }

        private void OnEnable()
        {
            GridManager.instance.RegisterGridComponent(this);
        }

        private void OnDisable()
        {
            GridManager.instance.UnregisterGridComponent(this);
            Disable(0);
        }

        /// <summary>
        /// Builds the grid on the next frame and then calls the callback.
        /// </summary>
        public void Initialize(int maxMillisecondsUsedPerFrame, Action<GridComponent> callback)
        {
            LoadBalancedActionPool.Execute(LoadBalancer.defaultBalancer, ignored =>
            {
                if (grid == null)
                {
                    grid = new FlatGrid(transform.position, sizeX, sizeZ, cellSize);
                    GridManager.instance.RegisterGrid(grid);
                }

                if (callback != null)
                {
                    callback(this);
                }

                return true;
            }, 0f, false);
        }

        /// <summary>
        /// Paths here are straight lines, so neighbouring grids need no links between them.
        /// </summary>
        public void Connect(NeighbourPosition side)
        {
        }

        public void Disable(int maxMillisecondsUsedPerFrame)
        {
            if (grid != null)
            {
                GridManager.instance.UnregisterGrid(grid);
                grid = null;
            }
        }
    }

    /// <summary>
    /// A link between grids. Paths here are straight lines and never use one.
    /// </summary>
    public class GridPortal : MonoBehaviour
    {
    }

    /// <summary>
    /// Settings of a moving obstacle, kept as set.
    /// </summary>
    public class DynamicObstacle : MonoBehaviour
    {
        public enum Bounding
        {
            Adaptive
        }

        public Bounding boundingMode;
        public bool useGridObstacleSensitivity;
        public float velocityPredictionFactor;
        public bool stopUpdatingIfStationary;
    }

    /// <summary>
    /// Marks ground where move orders may not go: all of it, or only inside onlySubArea.
    /// </summary>
    public class InvalidDestinationComponent : MonoBehaviour
    {
        public bool entireTransform = true;
        public Bounds onlySubArea;
    }

    /// <summary>
    /// The physics layers of the ground and of units, named as in the project's layer setup; the units' scanners also see
    /// the special buildings (an HQ, a mine or a temple is a target too).
    /// </summary>
    public static class Layers
    {
        public static LayerMask terrain = LayerMask.GetMask("floor");
        public static LayerMask units = LayerMask.GetMask("Persons", "SpecialBuildings");
    }

    public static class GeometryExtensions
    {
        public static bool IsWalkableToAll(Cell cell)
        {
            return cell != null && cell.IsWalkableToAll();
        }
    }
}
