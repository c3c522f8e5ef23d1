/*
 * Scores how close a squad's mass center is to the context's Position. The score falls linearly
 * from `_maxScore`. It works as a contextual scorer on the context's squad or as an option scorer
 * on a candidate squad.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class OnMapObjectProximityToSquad : OptionScorerBase<AiSquad>, IContextualScorer, ICanBeDisabled
    {
        [ApexSerialization()]
        private float _factor = 1;

        [ApexSerialization()]
        private float _maxScore = 500;

        public float Score(IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
            AiSquad aiSquad = nonHumanPlayerContext.AiSquad;

            return ScoreProximity(nonHumanPlayerContext, aiSquad);
        }

        private float ScoreProximity(NonHumanPlayerContext nonHumanPlayerContext, AiSquad aiSquad)
        {
            Vector3 pos = nonHumanPlayerContext.Position;

            // This is the plain distance, not its square, multiplied by `_factor`.
            float sqrDistance = (aiSquad.Squad.MassCenter - pos).magnitude * _factor;

            // For example, a distance of 120 with factor 1 gives 500 - 120 = 380. Distances of 500
            // or more give 0.
            return Mathf.Max(0, _maxScore - sqrDistance);
        }

        public override float Score(IAIContext context, AiSquad aiSquad)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;

            return ScoreProximity(nonHumanPlayerContext, aiSquad);
        }
    }
}
