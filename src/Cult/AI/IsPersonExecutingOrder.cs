/*
 * Scores a person by its current AI order. As an option scorer, it can also rate any candidate
 * person passed in directly.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public sealed class IsPersonExecutingOrder : ContextualScorerBase, IOptionScorer<PersonObject>, ICanBeDisabled
	{
		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			return this.Score(context, personContext.personObject);
		}

		public float Score(IAIContext context, PersonObject personObject)
		{
			// An exact match is checked first, so an orderType of None matches a person with no
			// order.
			if (personObject.AIOrder == this.orderType)
			{
				return (float)(this.not ? 0 : this.score);
			}
			// Any matches every order except None: with AIOrder None and orderType Any, both
			// checks fail.
			if (personObject.AIOrder != OrderType.None && this.orderType == OrderType.Any)
			{
				return (float)(this.not ? 0 : this.score);
			}
			return (float)(this.not ? this.score : 0);
		}

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
		public bool not;

		[ApexSerialization]
		public OrderType orderType = OrderType.Any;
	}
}
