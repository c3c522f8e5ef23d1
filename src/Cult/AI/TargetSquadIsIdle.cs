/*
 * Contextual scorer that counts idle people in the context's AI squad and compares that count to a
 * threshold using comparison. When allUnits is set, the threshold is the squad's full member count
 * instead. It returns score when the comparison holds, and 0 when there is no squad.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	internal sealed class TargetSquadIsIdle : ContextualScorerBase {
		[ApexSerialization(defaultValue = false)]
		public bool allUnits;
			
		[ApexSerialization(defaultValue = CompareOperator.LessThan)]
		public CompareOperator comparison = CompareOperator.LessThan;
		
		[ApexSerialization, Apex.AI.MemberDependency("allUnits", false)]
		public int threshold = 1;
		

		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext x = (NonHumanPlayerContext)context;
			AiSquad squad = x.AiSquad;
			
			if (squad == null)
			{
				return 0;
			}

			int idleCount = 0;
			squad.Squad.UseOnAll(member =>
			{
				PersonObject personObject = member as PersonObject;

				if (personObject != null)
				{
					// A person counts as idle if it is not moving, or if its last fight was more
					// than 5 seconds ago, even while moving.
					if (!personObject.IsMoving || CGC.time - personObject.lastTimeFight > 5)
					{
						idleCount++;
					}
				}
			});

			int thresholdValue = allUnits ? squad.Squad.Count : threshold;
			// Example: with the default LessThan and threshold 1, the scorer fires only when no
			// member is idle.
			if (CultUtils.IsOperatorTrue(comparison, idleCount, thresholdValue))
			{
				return score;
			}
			return 0;
		}
	}
}
