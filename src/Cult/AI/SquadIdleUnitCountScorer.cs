/*
 * Scores an AI squad by counting its members that are PersonObjects and are not moving. Each one
 * adds scorePerIdleUnit, so three idle people at the default 100 score 300.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult.AI
{
	public sealed class SquadIdleUnitCountScorer : OptionScorerBase<AiSquad>
	{
		[ApexSerialization]
		public float scorePerIdleUnit = 100f;

		public override float Score(IAIContext context, AiSquad squad)
		{
			float score = 0;
			squad.Squad.UseOnAll(member =>
			{
				PersonObject personObject = member as PersonObject;
				if (personObject != null) {
					if (!personObject.IsMoving) { 
						
						score += scorePerIdleUnit;
					}
				}
			});

			return score;
		}
	}
}
