/*
 * Apex scorer that gives the set score to the squad's desiredDefenceCell. Setting not inverts
 * this, so every other cell scores instead.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsDesiredDefenceGridCell : OptionScorerBase<MapGridCell>
	{
		[ApexSerialization] private bool not;

		[ApexSerialization]
		private float score = 100f;

		public override float Score(IAIContext context, MapGridCell option)
		{
			// Needs a squad context. A ComputerPlayerContext here makes the cast throw.
			AiSquadContext aiSquadContext = (AiSquadContext)context;
			AiSquad ai = aiSquadContext.AiSquad;
			if (ai.desiredDefenceCell == option)
			{
				return not ? 0f : score;
			}

			return not ? score : 0f;
		}
	}
}
