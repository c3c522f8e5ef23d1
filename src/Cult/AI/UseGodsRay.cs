/*
 * Fires the gods ray at whatever skillsData.godsRayTarget holds, which is the position
 * HasTargetForGodsRay writes when it finds a target.
 */
using Apex.AI;

namespace Cult.AI
{
	public class UseGodsRay : Apex.AI.ActionBase
	{
		public override void Execute(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			var personObject = personContext.personObject;
			var skillData = personContext.skillsData;
			
			personObject.UseAction(ActionBase.PossibleActions.GodsRayAction, null, skillData.godsRayTarget);
		}
	}
}
