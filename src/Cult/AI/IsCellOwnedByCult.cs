/*
 * Apex scorer that gives a grid cell the set score when the context's cult owns it, and 0
 * otherwise.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
	public class IsCellOwnedByCult : OptionScorerBase<MapGridCell>
	{
		[ApexSerialization]
		private float score = 100f;

		public override float Score(IAIContext context, MapGridCell option)
		{
			// Only non-human player contexts are valid here. Any other context makes the cast
			// throw.
			NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
			Cult cult = nonHumanPlayerContext.Cult;
			Cult cell = option.Owner;
			return (cult == cell) ? score : 0f;
		}
	}
}
