/*
 * Apex AI scorer that returns the inherited score when the computer player reports any of its
 * persons under attack, and zero otherwise; setting not swaps the two outcomes.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class ArePersonsUnderAttack : ContextualScorerBase
    {
        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
        public bool not;

        public override float Score(IAIContext context)
        {
            // The cast throws if this scorer runs with any other context type.
            var helperContext = ((NonHumanPlayerContext) context);
         
            if (helperContext.ComputerPlayer.IsAnyOfPersonsUnderAttack)
            {
                return not ? 0 : score;
            }

            return not ? score : 0;
        }
    }
}
