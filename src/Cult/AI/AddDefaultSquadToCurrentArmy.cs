/*
 * Goes through each unit in the computer player's unassigned-units squad and puts it into an AI
 * squad. It first tries the squad that FindSquadInArmyToBeJoined picks for that unit, then the AI
 * squad closest to the unit's position. A unit that joins is removed from the unassigned squad. If
 * neither squad accepts it, the unit stays there and an error is logged.
 */
using Apex.AI.Components;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public sealed class AddDefaultSquadToCurrentArmy : Apex.AI.ActionBase {
		public AddDefaultSquadToCurrentArmy() { }

		public override void Execute(Apex.AI.IAIContext context) {
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			Squad unassignedUnits = x.ComputerPlayer.SquadForUnassignedUnits;
			unassignedUnits.UseOnAll((member) =>
				{
					var personObject = (PersonObject)member;
				
					AiSquads squads = x.ComputerPlayer.aiSquads;
					var firstEmptySquad = squads.FindSquadInArmyToBeJoined(personObject);
					
					// Removal depends on TryJoinAndMoveToSquad succeeding, so a refused unit falls
					// through to the closest-squad attempt.
					if (firstEmptySquad != null && firstEmptySquad.TryJoinAndMoveToSquad(personObject))
					{
						unassignedUnits.TryToRemove(personObject);
						return;
					}

					AiSquad newSquad = squads.FindClosestSquadToPosition(personObject.Position);
					
					if (newSquad != null && newSquad.TryJoinAndMoveToSquad(personObject))
					{
						unassignedUnits.TryToRemove(personObject);
						return;
					}
					
					Debug.LogError("There is no squad to be joined");
				}
			);
		}
	}
}
