/*
 * Apex AI scorer that returns the configured score when the context's person has a non-null Target
 * and 0 otherwise; setting not swaps the two results.
 */
using UnityEngine;
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    ///<summary>
    /// Scores if a person has any target.
    ///</summary>
    public class HasAnyTarget : ContextualScorerBase
    {
        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
        public bool not = false;

        public override float Score(IAIContext context)
        {
            // The cast requires a PersonContext; any other context type throws
            // InvalidCastException.
            PersonContext personContext = (PersonContext)context;
            if (personContext.personObject.Target != null)
            {
                return not ? 0f : score;
            }
            return not ? score : 0f;
        }
    }
}
