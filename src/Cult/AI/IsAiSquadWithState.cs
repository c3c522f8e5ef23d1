/*
 * Scores whether the context's AI squad exists and is in the configured state, with _not inverting
 * the result.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsAiSquadWithState : ContextualScorerBase
	{
		[ApexSerialization]
		private bool _not;

		[ApexSerialization]
		private EAiSquadState _squadState;

		public IsAiSquadWithState()
		{
		}

		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;

			AiSquad aiSquad = nonHumanPlayerContext.AiSquad;

			bool isAiSquad = aiSquad != null;
			bool validState = false;

			if (isAiSquad)
			{
				validState = aiSquad.SquadState == _squadState;
			}

			// A missing squad counts as not being in the state, so with _not set it scores.
			bool condition = isAiSquad && validState;
			if (_not)
			{
				condition = !condition;
			}

			return condition ? base.score : 0;
		}
	}
}
