/*
 * Option scorer that gives maxScore to a candidate target of the configured person type when it
 * lies within the activation distance of the scoring person's chosen action, and 0 otherwise.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	public sealed class UnitOfTypeInRangeOfActionScorer : OptionScorerBase<PersonObject>
	{
		[ApexSerialization]
		public float maxScore = 100;

		[ApexSerialization(defaultValue = false), FriendlyName("Action Type", "Action which needs to be performed.")]
		public ActionBase.PossibleActions actionType = ActionBase.PossibleActions.StandStillAction;

		[ApexSerialization]
		public EPersonType personType = EPersonType.Unknown;

		// This scorer takes target info about Person we want to check. It is being done
		// that way to avoid functioning of it with false test data.
		public override float Score(IAIContext context, PersonObject target)
		{
			PersonContext personContext = (PersonContext)context;
			var personObject = personContext.personObject;

			if (personObject == null || target == null)
			{
				return 0;
			}

			// Story variants are mapped to their base type first, and a personType of Unknown
			// accepts any target.
			EPersonType targetEPersonType = PersonTypeDescriptor.GetNonStoryType(target.PersonType);
			if (targetEPersonType == personType || personType == EPersonType.Unknown)
			{
				var sqrDistance = (personObject.transform.position - target.transform.position).sqrMagnitude;

				var myAction = personObject.MyActions.Find(x => x.actionType == actionType);
				// A person without an action of actionType never scores.
				if (myAction != null)
				{
					float sqrActivationRange = myAction.activationDistance * myAction.activationDistance;
					// The check is inclusive and compared squared: with an activation distance of
					// 5, a target exactly 5 units away still scores.
					if (sqrActivationRange >= sqrDistance)
					{
						return maxScore;
					}
				}
			}

			return 0;
		}
	}
}
