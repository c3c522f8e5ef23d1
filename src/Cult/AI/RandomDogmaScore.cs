/*
 * Gives each candidate dogma a random float between 0 and _score. This way candidates that are
 * otherwise equal are not always picked in the same order.
 */
using Apex.AI;
using Apex.Serialization;
using static Cult.Dogma;
using UnityEngine;

namespace Cult.AI
{
    public class RandomDogmaScore : OptionScorerBase<PossibleDogmas>
    {
        [ApexSerialization] private float _score;

        public override float Score(IAIContext context, PossibleDogmas option)
        {
            return Random.Range(0, _score);
        }
    }
}
