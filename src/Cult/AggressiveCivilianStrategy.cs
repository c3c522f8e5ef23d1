/*
 * Runs a guard-place strategy for a civilian that auto-targets only while furious. While calm, if
 * damaged and the base check leaves it with no valid target, it drops its current target and
 * heals.
 */
using UnityEngine;

namespace Cult
{
    public class AggressiveCivilianStrategy : GuardPlaceStrategy
    {
        public AggressiveCivilianStrategy(Person person)
            : base(person)
        {
            StrategyName = "AggressiveCivilianStrategy";
        }

        public override Strategy.PossibleStrategies StrategyType
        {
            get
            {
                return Strategy.PossibleStrategies.AggressiveCivilianStrategy;
            }
        }

        internal override OnMapObject ValidateTarget(OnMapObject newTarget)
        {
            var target = base.ValidateTarget(newTarget);

            // Healing needs all three conditions: not furious, no target returned by the base
            // check, and missing health.
            if (!_person.pObj.isFurious && target == null && _person.pObj.IsDamaged())
            {
                _person.pObj.Target = null;
                // The float maximum is rounded to an int before being passed as the heal amount.
                var maxhp = Mathf.RoundToInt(_person.pObj.MaxHp);
                _person.pObj.GetHealth(maxhp);
            }
            
            return target;
        }

        internal override bool IsAutoTargeting
        {
            get
            {
                return _person.pObj.isFurious;
            }
        }
    }
}
