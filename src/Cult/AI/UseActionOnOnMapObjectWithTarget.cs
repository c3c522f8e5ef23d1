/*
 * Chooses a person to target from the units the acting person's spatial awareness considers proper
 * for unitsToInteract, then uses the configured action on it. Candidates are narrowed to persons
 * without a hidden identity, and the best is picked by the option scorers. Its summed score must
 * exceed minimalScore before the action is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public class UseActionOnOnMapObjectWithTarget : ActionWithOptions<PersonObject>
	{
		public override void Execute(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			PersonObject personObject = personContext.personObject;
			IList<OnMapObject> interactableUnits = personObject.SpatialAwareness.ProperToInteractUnits(this.unitsToInteract);
			List<PersonObject> interactablePersons = interactableUnits.Where((OnMapObject x) => x is PersonObject).Cast<PersonObject>().ToList<PersonObject>();
			interactablePersons = interactablePersons.Where((PersonObject x) => !x.HasHiddenIdentity).ToList<PersonObject>();
			PersonObject best = this.GetBest(personContext, interactablePersons);
			float totalScore = 0f;
			if (best != null)
			{
				// The scorers are summed again for the chosen person: scores of 30 and 20 give 50,
				// which passes a minimalScore of 40 but not 50.
				foreach (IOptionScorer<PersonObject> optionScorer in this.scorers)
				{
					totalScore += optionScorer.Score(personContext, best);
				}
				if (totalScore > (float)this.minimalScore)
				{
					this.ActivateActionWithTarget(personObject, best);
				}
			}
		}

		private void ActivateActionWithTarget(PersonObject personObject, OnMapObject target)
		{
			Player player = personObject.Cult.player;
			player.TryToSelect(personObject);
			// Nothing is used when the person has no action of actionType.
			ActionBase actionBase = personObject.MyActions.Find((ActionBase x) => x.actionType == this.actionType);
			if (actionBase != null)
			{
				// Ground-targeted actions get the target's position; all other actions get the
				// target object itself.
				if (actionBase.useGroundPosition)
				{
					actionBase.TargetOfActionPosition = target.Position;
				}
				else
				{
					actionBase.targetOfAction = target;
				}
				player.UseAction(actionBase, personObject, false);
			}
		}

		[ApexSerialization]
		public SpatialAwareness.UnitsToInteract unitsToInteract;

		[ApexSerialization]
		public int minimalScore;

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Action Type", "Action which needs to be performed.")]
		public ActionBase.PossibleActions actionType = ActionBase.PossibleActions.StandStillAction;
	}
}
