/*
 * Player-level scorers that compare the computer player's cult with its opponent. One checks
 * whether the building nearest its HQ, of a chosen kind, belongs to it. Two check whether its
 * faith or money income over an interval trails the opponent's beyond a threshold. The last checks
 * whether any neutral building lies near the context position.
 */
using System.Linq;
using UnityEngine;
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class HasClosestBuildingToHq : ContextualScorerBase
    {
        [ApexSerialization]
        private bool _not = false;
        [ApexSerialization]
        private EClosestBuildingToHqType _buildingType;

        public override float Score(IAIContext context)
        {
            var nhpContext = (NonHumanPlayerContext)context;

            var mineCult = nhpContext.ComputerPlayer.Cult;
            var closestCult = mineCult.ClosestBuildingToHq(_buildingType);
            // Cults are compared by reference. _not flips the outcome before scoring, so the
            // result is score or 0 either way.
            bool isClosestOneMine = closestCult.Cult == mineCult;

            if (_not)
                isClosestOneMine = !isClosestOneMine;

            return isClosestOneMine ? score : 0f;
        }
    }

    public class HasLesserFaithGainThanOpponent : ContextualScorerBase
    {
        [ApexSerialization]
        private int _threshold = 0;

        public override float Score(IAIContext context)
        {
            var nhpContext = (NonHumanPlayerContext)context;
            var cp = nhpContext.ComputerPlayer;
            // The controller stores the second player's income minus the first's. The value is
            // negated when this computer player IsLocal, and a negative total after adding
            // _threshold counts as trailing.
            var faithDiff = CGC.i.PlayersControler.faithIncomeSecondMinusFirstPlayerInInterval;

            if (cp.IsLocal)
                faithDiff = -faithDiff;

            // For example, faithDiff -20 with _threshold 15 gives -5 < 0, so it scores; with
            // _threshold 25 the total is 5 and it does not. A larger threshold demands a larger
            // shortfall.
            var hasLesserFaithThanOpponent = faithDiff + _threshold < 0;
            return hasLesserFaithThanOpponent ? score : 0f;
        }
    }

    public class HasLesserMoneyGainThanOpponent : ContextualScorerBase
    {
        [ApexSerialization]
        private int _threshold = 0;

        public override float Score(IAIContext context)
        {
            var nhpContext = (NonHumanPlayerContext)context;
            var cp = nhpContext.ComputerPlayer;
            var moneyDiff = CGC.i.PlayersControler.moneyIncomeSecondMinusFirstPlayerInInterval;

            if (cp.IsLocal)
                moneyDiff = -moneyDiff;

            // Same rule as the faith scorer: money 10 behind with _threshold 0 gives -10 < 0, so
            // it scores.
            var hasLesserMoneyThanOpponent = moneyDiff + _threshold < 0;
            return hasLesserMoneyThanOpponent ? score : 0f;
        }
    }

    public class HasNeutralBuildingInRange : ContextualScorerBase
    {
        [ApexSerialization]
        private float _range = 30;

        private float SqrRange => _range * _range;

        /// <summary>
        /// Set at the start of each Score call so that the IsNeutralAndInRange predicate, passed as
        /// a method group, can read the origin.
        /// </summary>
        private Vector3 _originPosition;

        public override float Score(IAIContext context)
        {
            NonHumanPlayerContext phpContext = (NonHumanPlayerContext)context;
            _originPosition = phpContext.Position;

            var allBuildings = CGC.i.PersonManager.Buildings;
            // Any stops at the first neutral building in range, so later buildings are not tested.
            var hasAnyNeutralBuilding = allBuildings.Where(IsNeutralAndInRange).Any();

            return hasAnyNeutralBuilding? score : 0f;
        }

        private bool IsNeutralAndInRange(Building building)
        {
            // Compared squared: the default range 30 accepts buildings less than 30 units away
            // (squared distance under 900).
            return building.Cult.IsNeutral && (building.Position - _originPosition).sqrMagnitude < SqrRange; 
        }


    }
}
