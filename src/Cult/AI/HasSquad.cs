/*
 * Scores whether the evaluated person belongs to an AI squad; the not flag swaps the two results,
 * so a person with no squad scores when it is set.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
	internal class HasSquad : ContextualScorerBase
	{
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		[ApexSerialization(defaultValue = false)]
		public bool not;

		public HasSquad()
		{
		}

		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;

			if (personContext.personObject.myAiSquad != null)
			{
				return this.not ? 0 : this.score;
			}

			return this.not ? this.score : 0;
		}
	}
}
