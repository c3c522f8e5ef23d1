/*
 * Contextual scorer that returns score when more than _time seconds have passed since the squad's
 * lastRetreatTime. The not flag inverts the result. OrderRetreatToBase sets lastRetreatTime when
 * it orders a squad to retreat.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public class IsSquadRetreatingForSeconds : ContextualScorerBase {
		[ApexSerialization]
		bool _not;
		
		[ApexSerialization]
		float _time = 10f;

		public override float Score(IAIContext context)
		{
			AiSquadContext x = (AiSquadContext)context;
			
			// Example: with _time 10, a squad that last retreated 12 seconds ago gives true, and
			// one that retreated 8 seconds ago gives false.
			var result = CGC.time - x.AiSquad.lastRetreatTime > _time;
			if (_not)
			{
				result = !result;
			}
			return result ? this.score : 0;
		}
	}
}
