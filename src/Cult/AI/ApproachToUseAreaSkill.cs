/*
 * Apex AI action that moves a person into an approach state toward a skill position stored in its
 * skillsData, and passes along the matching game action: a sermon approaches with area conversion,
 * and any other choice approaches a detonation.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public class ApproachToUseAreaSkill : Apex.AI.ActionBase
	{
		[ApexSerialization] public EWhichActionToApproach actionToApproach;

		public override void Execute(IAIContext context)
		{
			var personContext = (PersonContext)context;
			var personObject = personContext.personObject;
			var skillData = personContext.skillsData;

			// Every value other than Sermon takes the detonation branch.
			if (this.actionToApproach == EWhichActionToApproach.Sermon)
			{
				var action = personObject.GetAction(ActionBase.PossibleActions.AreaConvertAction);
				personObject.StateMachine.ChangeState(new ApproachToExecuteActionState(skillData.sermonExecutionPosition.Value, action));
			}
			else
			{
				var action = personObject.GetAction(ActionBase.PossibleActions.RunningBombAction);
				personObject.StateMachine.ChangeState(new ApproachToExecuteDetonationState(skillData.martyrDetonationPosition.Value, action));
			}
		}
	}
}
