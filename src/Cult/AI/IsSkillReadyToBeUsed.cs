/*
 * Scores whether the person's action of the configured type reports IsReadyToBeUsed, with _not
 * swapping the score and 0. Each configured instance checks one serialized action type.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsSkillReadyToBeUsed : ContextualScorerBase
	{
		[ApexSerialization]
		private ActionBase.PossibleActions _actionType;

		[ApexSerialization]
		private bool _not;

		public IsSkillReadyToBeUsed()
		{
		}

		public override float Score(IAIContext context)
		{
			var personContext = (PersonContext)context;
			var personObject = personContext.personObject;

			ActionBase action = personObject.GetAction(_actionType);
			if (action.IsReadyToBeUsed)
			{
				return _not ? 0 : score;
			}

			return _not ? score : 0;
		}
	}
}
