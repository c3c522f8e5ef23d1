/*
 * Scores by how many units of the chosen person type the AI is promoting. The score grows linearly
 * with no upper cap.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class HasPromotingUnitsOfType : IContextualScorer, ICanBeDisabled
    {
        #region Variables

        [ApexSerialization] private EPersonType _personType;
        [ApexSerialization] private float _scorePerUnit;

        #endregion

        #region Scorer

        public bool isDisabled { get; set; }

        public float Score(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;
            var comp = computerPlayerContext.ComputerPlayer;

            var count = comp.PromotingCount(_personType);
            // Three promoting units at 10 per unit give 30, and none give 0.
            return count * _scorePerUnit;
        }
        #endregion
    }
}
