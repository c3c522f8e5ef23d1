/*
 * Scores the context's computer player by whether its AI squads report that a unit of unitType is
 * still needed, returning score when needed and zero otherwise, with not swapping the two results.
 */
using Apex.AI;
using Apex.Serialization;
using Cult.AI;

namespace Cult.AI
{
	public sealed class CultUnitNeededInAIConstructionScenerio : ContextualScorerBase
	{
		[ApexSerialization]
		public EPersonType unitType;

		[ApexSerialization(defaultValue = false)]
		[FriendlyName("Not", "Inverse.")]
		public bool not;

		public override float Score(IAIContext context)
		{
			var player = ((global::Cult.AI.NonHumanPlayerContext)context).ComputerPlayer;
			var unitsNeeded = player.aiSquads.IsUnitOfTypeNeeded(unitType);
			if (unitsNeeded)
			{
				return (not ? 0f : score);
			}
			else
			{
				return (not ? score : 0f);
			}
		}
	}
}
