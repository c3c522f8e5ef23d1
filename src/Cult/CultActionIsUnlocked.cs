/*
 * Scores the context's person by whether it has an action of actionType that is not locked; a
 * missing action counts as locked, and not swaps score and zero.
 */
using Apex.AI;
using Apex.Serialization;
using Cult.AI;

namespace Cult
{
	public sealed class CultActionIsUnlocked : ContextualScorerBase
	{
		[ApexSerialization]
		public ActionBase.PossibleActions actionType;

		[FriendlyName("Not", "Inverse.")]
		[Apex.Serialization.ApexSerialization(defaultValue = false)]
		public bool not;

		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			PersonObject personObject = personContext.personObject;
			ActionBase action = personObject.GetAction(actionType);
			if (action != null && !action.IsLocked)
			{
				return (not ? 0f : score);
			}
			return (not ? score : 0f);
		}
	}
}
