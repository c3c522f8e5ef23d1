/*
 * Uses actionType at the placement position stored in the context's skills data; when no position
 * is stored, nothing happens beyond selection.
 */
using System;
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public class UseActionOnPlacement : Apex.AI.ActionBase
	{
		public override void Execute(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			PersonObject personObject = personContext.personObject;
			Player player = personObject.Cult.player;
			// Selection is attempted even when no placement target exists.
			player.TryToSelect(personObject);
			Vector3? placementTarget = personContext.skillsData.placementTarget;
			if (placementTarget != null)
			{
				personObject.UseAction(this.actionType, null, new Vector3?(placementTarget.Value));
			}
		}

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Action Type", "Action which needs to be performed.")]
		public ActionBase.PossibleActions actionType = ActionBase.PossibleActions.StandStillAction;
	}
}
