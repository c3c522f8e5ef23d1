/*
 * Scores whether the context's AI squad exists and has the configured specialization, with _not
 * inverting the whole result.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsAiSquadWithSpecialization : ContextualScorerBase
	{
		[ApexSerialization]
		private bool _not;

		[ApexSerialization]
		private ESquadSpecialization _squadSpecialization;

		public IsAiSquadWithSpecialization()
		{
		}

		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;

			AiSquad aiSquad = nonHumanPlayerContext.AiSquad;

			bool isAiSquad = aiSquad != null;
			bool validSpecialization = false;

			if (isAiSquad)
			{
				validSpecialization = aiSquad.SquadSpecialization == _squadSpecialization;
			}

			// With no squad the condition is false, so an inverted scorer does score for a missing
			// squad.
			bool condition = isAiSquad && validSpecialization;
			if (_not)
			{
				condition = !condition;
			}

			return condition ? base.score : 0;
		}
	}
}
