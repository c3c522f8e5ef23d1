/*
 * Scores each candidate dogma by whether its prerequisite dogmas are already unlocked for the AI.
 * It returns _score when they are and 0 otherwise, and the two are swapped when _not is set.
 */
using Apex.AI;
using Apex.Serialization;
using static Cult.Dogma;
using UnityEngine;

namespace Cult.AI
{
    public class HavePreliminaryDogmasUnlocked : OptionScorerBase<PossibleDogmas>
    {
        #region Variables

        [ApexSerialization] private float _score;
        [ApexSerialization] private bool _not;

        #endregion

        #region Scorer

        public override float Score(IAIContext context, PossibleDogmas option)
        {
            var player = ((NonHumanPlayerContext) context).ComputerPlayer;
            if (player.DogmaManager.HavePreliminaryDogmasUnlocked(option))
            {
                return _not ? 0 : _score;
            }

            return _not ? _score : 0;
        }
        #endregion
    }
}
