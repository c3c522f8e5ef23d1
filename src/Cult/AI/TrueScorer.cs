/*
 * Always-passing scorer that returns `score` plus a uniform random offset between -`_randomWing`
 * and `_randomWing`.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class TrueScorer : ContextualScorerBase
    {
        [ApexSerialization]
        private float _randomWing = 0f;

        public override float Score(Apex.AI.IAIContext context)
        {
            return score + Random.Range(- _randomWing, _randomWing);
        }
    }
}
