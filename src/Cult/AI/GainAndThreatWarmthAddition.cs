/*
 * Recomputes threat, force and gain values for the cells of the computer player's map grid. For
 * each cell that asks for it, the cells within the threat radius and within the gain radius are
 * fed into that cell's CellThreatGain entry, together with one shared SpreadParameters holding the
 * squared radii and the radii in whole cells. The new values are kept in a separate array and
 * copied onto the grid only after the whole first pass.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class GainAndThreatWarmthAddition : Apex.AI.ActionBase
    {
        /// <summary>
        /// The grid's cell size is read on the first Execute and cached, so later changes to it are
        /// not picked up.
        /// </summary>
        private bool _cellSizeInitialized;
        private float _cellSize;

        [ApexSerialization] public float threatInfluenceRadius = 20;
        [ApexSerialization] public float gainInfluenceRadius = 40;

        /// <summary>
        /// Radius in whole cells, rounded up: a radius of 20 with 8-unit cells is 2.5, which gives
        /// 3.
        /// </summary>
        private int ThreatSpreadDistanceInCells
        {
            get
            {
                return Mathf.CeilToInt(threatInfluenceRadius / _cellSize);
            }
        }

        private int GainSpreadDistanceInCells
        {
            get
            {
                return Mathf.CeilToInt(gainInfluenceRadius / _cellSize);
            }
        }

        /// <summary>
        /// Squared radii let distance checks compare squared lengths without a square root; a
        /// radius of 20 becomes 400.
        /// </summary>
        private float SqrThreatInfluenceRadius
        {
            get
            {
                return threatInfluenceRadius * threatInfluenceRadius;
            }
        }

        private float SqrGainInfluenceRadius
        {
            get
            {
                return gainInfluenceRadius * gainInfluenceRadius;
            }
        }

        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext) context;

            if (!_cellSizeInitialized)
            {
                _cellSizeInitialized = true;
                _cellSize = nonHumanPlayerContext.ComputerPlayer.mapGrid.cellSize;
            }

            MapGrid grid = nonHumanPlayerContext.ComputerPlayer.mapGrid;
            MapGridCell[] cells = grid.cells;
            // Holds one entry per grid cell, index-aligned with cells; entries for cells skipped
            // below keep their default values and are written back as such.
            CellThreatGain[] ctg = new CellThreatGain[cells.Length];

            // Built once per Execute and shared by every SetThreatAndForceValues and SetGainValues
            // call below.
            SpreadParameters p = new SpreadParameters();
            p.SetInfluenceRadius(SqrThreatInfluenceRadius,SqrGainInfluenceRadius);
            p.SetSpreadDistances(ThreatSpreadDistanceInCells,GainSpreadDistanceInCells);
            
            for (int i = 0; i < cells.Length; i++)
            {
                var mapGridCell = cells[i];
                if (!mapGridCell.ShouldCellCalculateParameters)
                {
                    continue;
                }

                // Calculate threat and gain propagation
                var cellsInRange = grid.GetCellsInDistance(mapGridCell.center, threatInfluenceRadius);
                foreach (var cell in cellsInRange)
                {
                    ctg[i].SetThreatAndForceValues(mapGridCell,cell,p);
                }

                // The gain pass gathers its own, by default wider, neighbourhood (radius 40
                // against 20 for threat).
                var cellsInGainRange = grid.GetCellsInDistance(mapGridCell.center, gainInfluenceRadius);
                foreach (var cell in cellsInGainRange)
                {
                    ctg[i].SetGainValues(mapGridCell,cell,p);
                }
            }

            // Assign new threat and gain values
            for (int i = 0; i < cells.Length; i++)
            {
                // Writing back in this second loop means that any cell values the first loop's
                // calls read are still the previous values, not a mix of old and new.
                cells[i].force = ctg[i].force;
                cells[i].threat = ctg[i].threat;
                cells[i].gain =  ctg[i].gain;
                cells[i].allyGain = ctg[i].allyGain;
                cells[i].enemyUnitsGain = ctg[i].enemyUnitsGain;
            }
        }
    }

    /// <summary>
    /// Holds the squared influence radii and the spread distances in cells, filled by its two
    /// setters before it is passed to the per-cell calls.
    /// </summary>
    class SpreadParameters
    {
        public float sqrThreatInfluenceRadius;
        public float sqrGainInfluenceRadius;
        public int threatSpreadDistanceInCells;
        public int gainSpreadDistanceInCells;
        
        public void SetInfluenceRadius(float sqrThreatInfluenceRadius, float sqrGainInfluenceRadius)
        {
            this.sqrThreatInfluenceRadius = sqrThreatInfluenceRadius;
            this.sqrGainInfluenceRadius = sqrGainInfluenceRadius;
        }

        public void SetSpreadDistances(int threatSpreadDistanceInCells,int gainSpreadDistanceInCells)
        {
            this.threatSpreadDistanceInCells = threatSpreadDistanceInCells;
            this.gainSpreadDistanceInCells = gainSpreadDistanceInCells;
        }
    }
}
