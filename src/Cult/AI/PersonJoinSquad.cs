/*
 * Moves an AI-controlled person into one of the computer player's squads: either the squad for
 * unassigned units or the one at groupIndex.
 */
using System;
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	internal class PersonJoinSquad : Apex.AI.ActionBase
	{
		public override void Execute(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			ComputerPlayer computerPlayer = personContext.ComputerPlayer;
			PersonObject personObject = personContext.personObject;
			// Nothing happens without a computer player, when it has no squads, or for a person
			// not controlled by AI.
			if (computerPlayer == null || computerPlayer.Squads.Count == 0 || !personObject.isControlledByAi)
			{
				return;
			}
			// groupIndex must lie within the squad list only when the default squad is not used;
			// otherwise the error is logged and nothing changes.
			if (!this.useDefaultSquad && (this.groupIndex < 0 || this.groupIndex >= computerPlayer.Squads.Count))
			{
				Debug.LogError(string.Format("{0} could not join non-existing group at index == {1}", this, this.groupIndex));
				return;
			}
			Squad squad = this.useDefaultSquad ? computerPlayer.SquadForUnassignedUnits : computerPlayer.Squads[this.groupIndex];
			// The person leaves its current squad before it is added to the new one.
			if (personObject.myAiSquad != null)
			{
				personObject.myAiSquad.TryToRemove(personObject);
			}
			squad.TryToAdd(personObject, null, true);
		}

		[ApexSerialization]
		[MemberDependency("useDefaultSquad", new object[]
		{
			false
		})]
		public int groupIndex;

		[ApexSerialization(defaultValue = false)]
		public bool useDefaultSquad;
	}
}
