/*
 * Asks the computer player whether it has enough auto-converting units, optionally counting
 * promoting units and the prophet. It returns score or zero, with not swapping the outcomes.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class HasEnoughAutoConvertingUnits : ContextualScorerBase
    {
        [ApexSerialization] public bool not;
        [ApexSerialization] private bool _includePromotingUnits;
        [ApexSerialization] private bool _includeProphet;

        public override float Score(IAIContext context)
        {
            var helperContext = ((NonHumanPlayerContext)context);
           
            var computerPlayer = helperContext.ComputerPlayer;

            if (computerPlayer != null)
            {
                if (computerPlayer.HasEnoughAutoConvertingUnits(_includePromotingUnits, _includeProphet))
                {
                    return not ? 0 : score;
                }

                return not ? score : 0;
            }

            // A null player counts as not having enough, so with not set to true this returns
            // score.
            return not ? score : 0;
        }
    }
}
