/*
 * Scores a person that has a target and whose ordered or active interaction is of interactionType,
 * but only while the target is within that interaction's activation distance.
 * IsUsingCorrectInteraction gates the check, so Target is set and a matching interaction exists
 * before any distance is read.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public sealed class IsPersonUsingInteraction : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonObject personObject = ((PersonContext)context).personObject;
			if (this.IsUsingCorrectInteraction(personObject))
			{
				// Squared distances avoid a square root. With an activation distance of 3 the
				// limit is 9, so a target at distance 2 (squared 4) passes and one at exactly 3
				// (squared 9) does not.
				float targetDistanceSquared = (personObject.Target.transform.position - personObject.transform.position).sqrMagnitude;
				// The activation distance is read from whichever interaction matched, preferring
				// the active one.
				var interaction = (personObject.person.ActiveInteraction != null && personObject.person.ActiveInteraction.InteractionType == this.interactionType) ? personObject.person.ActiveInteraction : personObject.person.OrderInteraction;
				float activationDistanceSquared = interaction.ActivationDistance * interaction.ActivationDistance;
				if (targetDistanceSquared < activationDistanceSquared)
				{
					return (float)(this.not ? 0 : this.score);
				}
			}
			return (float)(this.not ? this.score : 0);
		}

		/// <summary>
		/// Either interaction may match; the null checks here keep the caller from reading a
		/// missing interaction.
		/// </summary>
		private bool IsUsingCorrectInteraction(PersonObject pObj)
		{
			bool isOrderedInteraction = pObj.person.OrderInteraction != null && pObj.person.OrderInteraction.InteractionType == this.interactionType;
			bool isActiveInteraction = pObj.person.ActiveInteraction != null && pObj.person.ActiveInteraction.InteractionType == this.interactionType;
			return pObj.Target != null && (isOrderedInteraction || isActiveInteraction);
		}

		[ApexSerialization]
		public Interaction.Interactions interactionType;

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;
	}
}
