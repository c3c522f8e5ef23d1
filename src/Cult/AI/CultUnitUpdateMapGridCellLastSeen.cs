/*
 * Apex action that marks every map-grid cell within a unit's visual range as seen now, for the
 * computer player that owns it.
 */
using System.Collections.Generic;
using Apex.AI;
using UnityEngine;

namespace Cult.AI
{
	public sealed class CultUnitUpdateMapGridCellLastSeen : Apex.AI.ActionBase
	{
		public override void Execute(IAIContext context) {
			// The cast throws if the action runs with a context other than PersonContext.
			PersonContext personContext = (PersonContext)context;
			ComputerPlayer computerPlayer = personContext.ComputerPlayer;
			if(computerPlayer != null && computerPlayer.mapGrid != null)
			{
				IList<MapGridCell> cellsInDistance = computerPlayer.mapGrid.GetCellsInDistance(personContext.unit.position, (float)personContext.personObject.personStats.VisualRange);
				if (cellsInDistance.Count != 0)
				{
					foreach (MapGridCell mapGridCell in cellsInDistance)
					{
						mapGridCell.lastSeen = Time.time;
					}
				}
			}
		}
	}
}
