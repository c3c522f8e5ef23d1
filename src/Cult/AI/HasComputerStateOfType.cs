/*
 * Returns score when the computer player's current computerState equals the configured
 * ComputerState and zero otherwise, with not swapping the outcomes.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    internal class HasComputerStateOfType : ContextualScorerBase
    {
        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Not", "Inverse.")]
        public bool not;

        [ApexSerialization]
        public ComputerPlayer.ComputerState ComputerState;

        public override float Score(IAIContext context)
        {
            var helperContext = ((NonHumanPlayerContext)context);
            // The state is read on every call, so the score follows any change to computerState.
            var currentComputerState = helperContext.ComputerPlayer.computerState;
            if (ComputerState == currentComputerState)
            {
                return not ? 0 : score;
            }

            return not ? score : 0;
        }
    }
}
