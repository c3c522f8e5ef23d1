/*
 * Keeps Apex grids initialized only around given unit positions. GridUpdate stores the positions
 * and schedules a load-balanced pass. That pass collects grid components within a square of 1.5 ×
 * gridSize around each position, disables previously initialized grids outside that set, queues
 * uninitialized ones and starts their initialization. Each grid that finishes moves from the
 * initializing list to the initialized list and connects to its left and right neighbours.
 */
using Apex;
using Apex.LoadBalancing;
using Apex.WorldGeometry;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CultMultiGridManager : MonoBehaviour
{
    #region Private Members
    private List<GridComponent> _initializedGrids;
    private List<GridComponent> _initializingGrids;

    public float gridSize = 32;

    public float cellSize = 2;

    private Vector3[] unitPositions;
    #endregion Private Members

    #region Inspector member
    public GameObject premadeGrids;
    #endregion Inspector member

    #region Public Members
    #endregion Public Members

    #region Monobehaviour Methods
    void Start()
    {
        _initializedGrids = new List<GridComponent>(10);
        _initializingGrids = new List<GridComponent>(10);
        // Requires premadeGrids to be assigned; activating it makes the premade grid components
        // available.
        premadeGrids.SetActive(true);
    }
    #endregion Monobehaviour Methods

    #region Helpers
    public void GridUpdate(Vector3[] unitPositions)
    {
        this.unitPositions = unitPositions;

        // Only the positions stored here are read when the load-balanced pass runs.
        LoadBalancedActionPool.Execute(LoadBalancer.defaultBalancer, InitializeGrids, 2.0f, true);

    }
    #endregion Helpers

    #region Methods

    private bool InitializeGrids(float ignored)
    {
        InitializeGrids(unitPositions, null);
        return true;
    }

    private void InitializeGrids(Vector3[] positions, System.Action callback)
    {
        int counter = 0;
        int gridCount;

        List<GridComponent> newGrids = new List<GridComponent>();

        for (int i = 0; i < positions.Length; i++)
        {
            // A flat box 1.5 × gridSize wide; with the default 32, it is a 48-unit square reaching
            // 24 units each way.
            var gridBounds = new Bounds(positions[i], new Vector3(gridSize * 1.5f, 0, gridSize * 1.5f));
            var gridsInSingleBounds = GridManager.instance.GetGridComponents(gridBounds).ToArray();
            newGrids.AddRange(gridsInSingleBounds);
        }

        GridComponent[] grids = newGrids.ToArray();

        // Grids initialized earlier but not near any current position are disabled.
        var gridsToDispose = _initializedGrids.Except(grids);

        foreach (var gridToDispose in gridsToDispose)
        {
            gridToDispose.Disable(4);
        }

        gridCount = grids.Length;

        for (int i = 0; i < gridCount; i++)
        {
            // Skips grids that already have a grid and those already queued, so duplicates from
            // overlapping boxes are queued once.
            if (grids[i].grid != null || _initializingGrids.Contains(grids[i])) continue;

            _initializingGrids.Add(grids[i]);
        }

        counter = 0;

        gridCount = _initializingGrids.Count;

        // Starts initialization for every queued grid, including ones queued by earlier passes
        // that have not finished.
        for (int i = 0; i < gridCount; i++)
        {
            _initializingGrids[i].Initialize(5, (gc) =>
            {
                _initializingGrids.Remove(gc);
                _initializedGrids.Add(gc);
                // The load-balanced path passes a null callback, so the count is only kept when a
                // callback is given.
                if (callback != null)
                {
                    if (++counter == gridCount)
                    {
                        callback();
                    }
                }
                // Connects the grid that has just finished initializing.
                gc.Connect(NeighbourPosition.Left);
                gc.Connect(NeighbourPosition.Right);
            });
        }
    }
    #endregion Methods
}
