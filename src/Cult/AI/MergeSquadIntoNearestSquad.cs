/*
 * Moves every unit of the computer player's unassigned-units squad into the AI squad whose mass
 * center is closest to theirs. Each unit's myAiSquad is set to that squad, and the unassigned
 * squad is then cleared. Nothing happens when no AI squad is found.
 */
using Apex.AI.Components;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public sealed class MergeSquadIntoNearestSquad : Apex.AI.ActionBase {
		[ApexSerialization(defaultValue = false)]
		public bool useDefaultSquad;
		
		public MergeSquadIntoNearestSquad() { }

		public override void Execute(Apex.AI.IAIContext context) {
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			var computerPlayer = x.ComputerPlayer;
			Squad unassignedUnits = computerPlayer.SquadForUnassignedUnits;
			Vector3 unitMassCenter = unassignedUnits.MassCenter;

			AiSquad nearestSquad = computerPlayer.aiSquads.FindClosestSquadToPosition(unitMassCenter);
			
			if (nearestSquad != null)
			{
				unassignedUnits.UseOnAll(squadMember =>
				{
					nearestSquad.TryToAdd(squadMember);
					// Setting myAiSquad keeps each person's back-reference in step with its new
					// squad, and PersonObjectHasSquadWithOrder reads that reference.
					squadMember.GetComponent<PersonObject>().myAiSquad = nearestSquad;
				});
				// Clear runs after the loop so the collection is not emptied while UseOnAll is
				// still going through it.
				unassignedUnits.Clear();
				computerPlayer.OrderNewDestination(unassignedUnits.MassCenter, unassignedUnits);
			}
		}
	}
}
