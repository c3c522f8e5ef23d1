/*
 * Scores a computer cult when the number of citizens it converted in the current interval reaches
 * _treshold; _not inverts the result.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public sealed class IsConvertingEnoughCitizens : ContextualScorerBase
	{
		public override float Score(IAIContext context)
		{
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
			int convertedCitizensInInterval = nonHumanPlayerContext.Cult.ConvertedCitizensInInterval;
			// The check is inclusive: with a _treshold of 3, three conversions pass and two do
			// not.
			bool isConvertingEnough = convertedCitizensInInterval >= this._treshold;
			if (this._not)
			{
				isConvertingEnough = !isConvertingEnough;
			}
			return isConvertingEnough ? this.score : 0;
		}

		[ApexSerialization]
		private int _treshold;

		[ApexSerialization]
		private bool _not;
	}
}
