/*
 * Scores whether the person's health exceeds _threshold percent of its maximum, with _not
 * inverting the result.
 */
using Apex.AI;
using Apex.AI.Components;
using Apex.Serialization;

namespace Cult.AI
{
	public class UnitHasHpPercentage : ContextualScorerBase
	{
		[ApexSerialization]
		private float _threshold;

		[ApexSerialization]
		private bool _not;

		public UnitHasHpPercentage()
		{
		}

		public override float Score(IAIContext context)
		{
			PersonContext personContext = (PersonContext)context;
			var personObject = personContext.personObject;

			// Multiplying by a float 100 first keeps the division fractional: 30 of 120 HP is 25.0
			// percent.
			var percentageHp = personObject.Hp * (float)100 / personObject.MaxHp;

			var condition = percentageHp > _threshold;
			if (_not)
			{
				condition = !condition;
			}

			return condition ? base.score : 0;
		}
	}
}
