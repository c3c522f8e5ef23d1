/*
 * Scores whether the person's current target is its own cult's building closest to the HQ for the
 * configured type, with _not inverting the result.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsTargetingClosestBuildingToHq : ContextualScorerBase
	{
		[ApexSerialization]
		private EClosestBuildingToHqType _buildingType;

		[ApexSerialization]
		private bool _not;

		public IsTargetingClosestBuildingToHq()
		{
		}

		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			var personObject = personContext.personObject;

			Cult cult = personObject.Cult;
			OnMapObject target = personObject.Target;

			// A null target never matches, even when no such building exists.
			var condition = target != null && target == cult.ClosestBuildingToHq(_buildingType);
			if (_not)
			{
				condition = !condition;
			}

			return condition ? base.score : 0;
		}
	}
}
