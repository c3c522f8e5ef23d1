/*
 * Scores a person when the type of its active strategy equals strategyType; not swaps the score
 * and zero.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public sealed class IsPersonInStrategy : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			PersonObject personObject = ((PersonContext)context).personObject;
			// ActiveStrategy is read without a null check, so a person needs one when this runs.
			if (personObject.person.ActiveStrategy.StrategyType == this.strategyType)
			{
				return (float)(this.not ? 0 : this.score);
			}
			return (float)(this.not ? this.score : 0);
		}

		[ApexSerialization]
		public Strategy.PossibleStrategies strategyType;

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;
	}
}
