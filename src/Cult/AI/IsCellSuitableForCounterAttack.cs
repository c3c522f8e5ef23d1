/*
 * Scores each candidate map cell by its counter-attack factor, with no scaling.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class IsCellSuitableForCounterAttack : OptionScorerBase<MapGridCell>
    {
        public override float Score(IAIContext context, MapGridCell option)
        {
            var cell = option;
            return cell.CounterAttackFactor();
        }
    }
}
