/*
 * Scores each candidate dogma option: the private _score when the computer player can afford that
 * dogma, zero when it cannot, with _not swapping the two outcomes.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class CanAffordDogma : OptionScorerBase<Dogma.PossibleDogmas>
    {
        /// <summary>
        /// The serialized _score is used here, not the inherited score field.
        /// </summary>
        [ApexSerialization] private float _score;
        [ApexSerialization] private bool _not;

        public override float Score(IAIContext context, Dogma.PossibleDogmas option)
        {
            var computerPLayer = ((NonHumanPlayerContext)context).ComputerPlayer;

            if (computerPLayer.CanAffordDogma(option))
            {
                return _not ? 0.0f : _score;
            }

            return _not ? _score : 0.0f;
        }
    }
}
