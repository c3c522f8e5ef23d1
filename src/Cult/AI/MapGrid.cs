/*
 * Builds a square grid of map cells over the level for the computer AI and maps world positions to
 * cells. Init lays out the cells column by column from the grid's lower corner and links each cell
 * to a bound point found by raycast. It then precomputes offsets from the center cell, sorted by
 * distance. Position lookups round coordinates to cell units and need zero spacing, and range
 * queries reuse the sorted offsets around the looked-up cell.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Sirenix.OdinInspector;
using UnityEngine;


    namespace Cult.AI
    {
        public sealed class MapGrid : GridBase<MapGridCell>
        {
            // hmm for the purposes of generation not too nice, but works now
            private List<CellDistanceModifier> _cellDistanceModifiers;
            /// <summary>
            /// The corner of the grid with the lowest x and z, set in Init and used as the origin
            /// for position lookups.
            /// </summary>
            public Vector3 startingPoint = new Vector3(0, 0, 0);

            public MapGrid(Vector3 center, float size, float spacing, float cellSize)
                : base(center, size, spacing, cellSize)
            {
            }

         

            [FoldoutGroup("AI behaviour param")] [ShowInInspector] public float absoluteMaxThreat { get; set; }
            [FoldoutGroup("AI behaviour param")] [ShowInInspector] public float absoluteMaxGain { get; set; }

            /// <summary>
            /// Column and row counts produced by Init's loops; yCount ends as the row count of the
            /// last column.
            /// </summary>
            [FoldoutGroup("AI behaviour param")] [ShowInInspector] public int xCount { get; set; }
            [FoldoutGroup("AI behaviour param")] [ShowInInspector] public int yCount { get; set; }

            [FoldoutGroup("AI behaviour param")] 
            [ShowInInspector]
            private MapGridCell CenterCell { get; set; }
         

          

       
            protected override void Init(Vector3 center)
            {

                // Example: size 100, spacing 0 and cellSize 10 give a stride of 10 and 10 cells
                // per side, so 100 cells; x runs from center.x - 50 while it stays below center.x
                // + 50.
                float cellStride = spacing + cellSize;
                //poc kolona, redova
                int temp = Mathf.CeilToInt(size / cellStride);
                _cells = new MapGridCell[temp * temp];

                float nHalfSize = size * 0.5f;

                int index = 0;

                xCount = 0;
                yCount = 0;
                float startX = center.x - nHalfSize;
                float startZ = center.z - nHalfSize;

                startingPoint = new Vector3(startX, center.y, startZ);
                for (float x = startX; x < center.x + nHalfSize; x += cellStride)
                {
                    yCount = 0;
                    for (float z = startZ; z < center.z + nHalfSize; z += cellStride)
                    {
                        var currentCellPositionCenter = new Vector3(x, center.y, z);
                        var boundPointComponnet = RaycastForBoundPoint(currentCellPositionCenter);

                        // Cells are stored column after column, so a cell's index is its column
                        // times the row count plus its row, which the lookup relies on.
                        _cells[index++] = new MapGridCell(currentCellPositionCenter, cellSize, xCount, yCount,
                            boundPointComponnet);
                        yCount++;
                    }

                    xCount++;
                }

                // This must run after the cells exist, because it looks up the center cell among
                // them.
                InitializeCellDistances(center);
            }

            private static BoundPoint RaycastForBoundPoint(Vector3 cellPosition)
            {
                // Casts from 30 units above the cell, 60 units down, hitting only colliders on
                // layer 12 within 30 units above or below the cell height.
                if (Physics.Raycast(cellPosition + new Vector3(0, 30, 0), Vector3.down, out var hit, 60,
                    1 << 12))
                {
                    return hit.transform.GetComponent<BoundPoint>();
                }

                return null;
            }

            private void InitializeCellDistances(Vector3 center)
            {
                CenterCell = GetMapGridCellFromPosition(center, "Center Of Grid");
                // Offsets are relative to the center cell, and sorting by squared distance lets
                // range queries stop at the first offset that is out of range.
                _cellDistanceModifiers = _cells.Select(ceil => new CellDistanceModifier(CenterCell, ceil))
                    .OrderBy(ceil => ceil.SqrDistance).ToList();
            }


            public MapGridCell GetMapGridCellFromPosition(Vector3 pos, Transform unit)
            {
                return GetMapGridCellFromPosition(pos, unit.name);
            }

            public MapGridCell GetMapGridCellFromPosition(Vector3 pos, string errorIdentifier)
            {
                MapGridCell cell = null;
                // The lookup treats each cell as exactly cellSize wide, which only matches the
                // layout when spacing is zero.
                if (spacing != 0)
                {
                    Debug.LogError("Spacing != 0 -> algorithm does not work in these conditions!");
                    return cell;
                }

                
                var posTemp = new Vector3(pos.x, 0, pos.z);

                // Example: startingPoint.x -50 and cellSize 10 give originCellX -5; pos.x 23
                // rounds to 2, so x becomes 7.
                var originCellX = Mathf.RoundToInt(startingPoint.x / cellSize);
                var originCellZ = Mathf.RoundToInt(startingPoint.z / cellSize);

                var x = Mathf.RoundToInt(posTemp.x / cellSize);
                var y = Mathf.RoundToInt(posTemp.z / cellSize);
                x -= originCellX;
                y -= originCellZ;
                
                // Any x or y outside the grid, on either side, is rejected by this check.
                if (x < 0 || y < 0 || x >= xCount || y >= yCount)
                {
                    // Out-of-grid positions log an error, except for the identifier HQ White or
                    // any identifier containing prophet; all of them return null.
                    if (errorIdentifier != "HQ White" && !errorIdentifier.Contains("prophet")) //beznade
                    {
                        //i have to do this shit , because holy shit
                        Debug.LogError($"Unit not in AI Map Grid! - {errorIdentifier}");
                        
                    }
                    return cell;
                }
               

                var index = x * yCount + y;
                // Any exception from the array access is logged the same way, and the method falls
                // through to return null.
                try
                {
                    return _cells[index];
                }
                catch (Exception e)
                {
                    if (errorIdentifier != "HQ White") //beznade
                    {
                        //i have to do this shit , because holy shit
                        Debug.LogError("Unit not in AI Map Grid! - " + errorIdentifier);
                    }
                }

                
              

               
                

                return cell;
            }

            public void ClearEntityLists()
            {
                // Empties each cell's object list; the cells themselves and their stored values
                // remain.
                for (int cellIndex = 0; cellIndex < _cells.Length; cellIndex++)
                {
                    var cell = _cells[cellIndex];
                    cell.mObjs.Clear();
                }
            }

       

            //non-optimal
            public IList<MapGridCell> GetCellsInDistance(Vector3 position, float maxDistance)
            {
                var cellsInRange = new List<MapGridCell>();
                GetCellsInDistance(position, maxDistance, cellsInRange);
                return cellsInRange;
            }

            private void GetCellsInDistance(Vector3 position, float maxDistance, IList cellsInRange)
            {
                // An out-of-grid position gives an empty list.
                var baseCell = GetMapGridCellFromPosition(position, "GetCellsInDistance()");
                if (baseCell == null)
                {
                    return;
                }
                var sqrMaxDistance = maxDistance * maxDistance;
                foreach (var cellDistanceModifier in _cellDistanceModifiers)
                {
                    if (cellDistanceModifier.SqrDistance <= sqrMaxDistance)
                    {
                        // Each offset from the center cell is applied to the base cell, so the
                        // stored squared distance also holds for the new pair.
                        var xTemp = baseCell.x + cellDistanceModifier.XModifier;
                        var yTemp = baseCell.y + cellDistanceModifier.YModifier;
                        // Offsets that leave the grid are skipped rather than wrapping into a
                        // neighboring column.
                        if (xTemp < 0 || xTemp >= xCount || yTemp < 0 || yTemp >= yCount)
                        {
                            continue;
                        }
                        var tmpIndex = xTemp * xCount + yTemp;
                        //so much new bug mentality
                        if (tmpIndex >= 0 && tmpIndex < cells.Length)
                        {
                            var cell = cells[tmpIndex];
                            cellsInRange.Add(cell);
                        }
                    }
                    else
                    {
                        // Because the offsets are sorted ascending, every later offset is also out
                        // of range.
                        break;
                    }
                }
            }

            private class CellDistanceModifier
            {
                public CellDistanceModifier(MapGridCell origin, MapGridCell ceil)
                {
                    XModifier = ceil.x - origin.x;
                    YModifier = ceil.y - origin.y;

                    SqrDistance = (origin.center - ceil.center).sqrMagnitude;
                }

                public int XModifier { get; }
                public int YModifier { get; }
                public float SqrDistance { get; }
            }
        }
    }
