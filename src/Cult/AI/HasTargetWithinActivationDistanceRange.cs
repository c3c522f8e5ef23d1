/*
 * Scores whether the person's Target lies within the ActivationDistance of the person's active
 * interaction, comparing squared distances; not inverts the result.
 */
using Apex.AI;
using Apex.Utilities;
using Apex.Serialization;

namespace Cult.AI
{
    ///<summary>
    /// Scores if a person has targets within range to start interaction with it.
    ///</summary>
    public sealed class HasTargetWithinActivationDistanceRange : ContextualScorerBase
    {
        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
        public bool not = false;

        public override float Score(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;

            // Target and ActiveInteraction are read without null checks, so both must be set
            // before this scorer runs.
            if (isCloseEnough(
                personContext.personObject.transform.position,
                personContext.personObject.Target.transform.position, 
                personContext.personObject.person.ActiveInteraction))
            {
                return not ? 0f : score;
            }
            return not ? score : 0f;
        }

        private bool isCloseEnough(UnityEngine.Vector3 mObjPos, UnityEngine.Vector3 targetPos, Interaction interaction)
        {
            // Strict less-than on squares: with ActivationDistance 2, a target 1.9 away passes
            // (3.61 < 4) and one exactly 2 away does not.
            return (mObjPos - targetPos).sqrMagnitude < interaction.ActivationDistance * interaction.ActivationDistance;
        }
    }
}
