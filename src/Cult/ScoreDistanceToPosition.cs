/*
 * Option scorer that returns treshold minus the distance from the person to a candidate transform.
 * The result goes negative beyond the threshold.
 */
using Apex.AI;
using Apex.Serialization;
using Cult.AI;
using UnityEngine;

namespace Cult
{
    public sealed class ScoreDistanceToPosition: OptionScorerBase<Transform>
    {
        [ApexSerialization(defaultValue = false)]
        [Apex.AI.FriendlyName("Not","Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
        public bool not;

        [ApexSerialization]
        public float multiplyier = 1.0f;

        [ApexSerialization]
        public float treshold = 100.0f;

        public override float Score(IAIContext context, Transform postition)
        {
            // For example, a transform 30 units away scores 100 - 30 = 70.
            return treshold - (((PersonContext)context).personObject.transform.position - postition.position).magnitude;
        }
    }
}
