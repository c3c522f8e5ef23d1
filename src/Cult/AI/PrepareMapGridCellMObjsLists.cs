/*
 * Rebuilds the per-cell object lists of the computer player's map grid. Every building from the
 * person manager is included, plus each observed object that is not a building. Observed positions
 * are refreshed when fog of war is off or the object's position is revealed to the player's
 * faction. The grid's entity lists are then cleared, and each object is added to the cell at its
 * Position, stamping that cell's lastSeen with the current time.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class PrepareMapGridCellMObjsLists : Apex.AI.ActionBase
    {
        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext) context;

            List<OnMapObjectObservation> observations = nonHumanPlayerContext.ComputerPlayer.Observations;
            var filteredObservations = new List<OnMapObject>();
            filteredObservations.AddRange(CGC.i.PersonManager.Buildings);

            foreach (OnMapObjectObservation om in observations)
            {
                if (om.OnMapObject != null)
                {
                    // Buildings come from the full list above, so observed ones are not added
                    // again.
                    if (!(om.OnMapObject is Building))
                    {
                        filteredObservations.Add(om.OnMapObject);
                    }

                    if (!GameFlowController.i.GameMechanicsParameters.gameMechanics.FogOfWar ||
                        CGC.i.IsPositionRevealedByFaction(om.OnMapObject.transform.position, nonHumanPlayerContext.ComputerPlayer.Cult.player))
                    {
                        om.Position = om.OnMapObject.transform.position;
                    }
                }
            }

            int count = filteredObservations.Count;

            if (count == 0)
            {
                // With nothing to place, the grid is left as it was, including its previous lists.
                return;
            }

            float time = Time.timeSinceLevelLoad;
            MapGrid grid = nonHumanPlayerContext.ComputerPlayer.mapGrid;

            grid.ClearEntityLists();

            foreach (OnMapObject onMapObject in filteredObservations)
            {
                // The cell is found from the object's own Position, not the observation's stored
                // Position; when no cell is returned, the object is not placed.
                MapGridCell mapGridCell = grid.GetMapGridCellFromPosition(onMapObject.Position, onMapObject.transform);
                if (mapGridCell != null)
                {
                    mapGridCell.mObjs.Add(onMapObject);
                    mapGridCell.lastSeen = time;
                }
            }
        }
    }
}
