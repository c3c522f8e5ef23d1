/*
 * Contextual scorer for a person context that checks the person's own AI squad. It matches when
 * the squad exists and its DominantOrder shares at least one flag bit with orderType. A match
 * returns score, and not inverts the result.
 */
using Apex.AI;
using Apex.AI.Components;
using UnityEngine;
using Apex.Serialization;

namespace Cult.AI {
    /// <summary>
    /// Returns TRUE (score) if the person's squad has the specified order.
    /// </summary>
    internal class PersonObjectHasSquadWithOrder : ContextualScorerBase {
        [ApexSerialization(defaultValue = false), Apex.AI.FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
        public OrderType orderType;

        [Apex.AI.FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
        [ApexSerialization(defaultValue = false)]
        public bool not;

        public override float Score(IAIContext context) {
            PersonContext x = (PersonContext)context;

            bool result;
            // The bitwise AND lets orderType hold several flags, and any one of them present in
            // the dominant order counts as a match. A person with no squad never matches, so with
            // not set that person scores.
            if (x.personObject.myAiSquad != null && (x.personObject.myAiSquad.DominantOrder & orderType) != 0) {
                result = not ? false : true;
            } else {
                result = not ? true : false;
            }
            return result ? score : 0;
        }
    }
}
