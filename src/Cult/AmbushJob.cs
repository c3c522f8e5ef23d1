/*
 * When run, the job orders each listed unit that has a PersonObject to fight. Units flagged as
 * shooting get a Shoot order and the rest get a Fight order. If a target is set, the job also
 * steers the unit toward it, either by setting the target directly or through an
 * attack-to-position strategy.
 */
using System.Collections.Generic;
using Cult.LevelBuilding;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class AmbushJob : Job
    {
        [Sirenix.OdinInspector.Required]
        [Sirenix.OdinInspector.ValidateInput("ListOMOValidation", "Required field!!!")]
        public List<OnMapObject> unitsAmbushing;
        [Sirenix.OdinInspector.Required]
        public GameObject target;

        public override void activate()
        {
            // Null entries and units without a PersonObject are skipped.
            foreach (var ambushingUnit in unitsAmbushing)
            {
                if (ambushingUnit != null && ambushingUnit.GetComponent<PersonObject>() != null)
                {
                    PersonObject person = ambushingUnit.GetComponent<PersonObject>();
                    if (person.IsShooting)
                    {
                        person.person.OrderInteraction = new Shoot(person.person);
                    }
                    else
                    {
                        person.person.OrderInteraction = new Fight(person.person);
                    }

                    // With no target, units only get the interaction order and keep their current
                    // strategy.
                    if (target != null)
                    {
                        OnMapObject targetOMO = target.GetComponent<OnMapObject>();
                        // Aggressive civilians take the target as-is, which is null when the
                        // target object has no OnMapObject.
                        if (person.person.ActiveStrategy.StrategyType == Strategy.PossibleStrategies.AggressiveCivilianStrategy)
                        {
                            person.Target = targetOMO;
                        }
                        else
                        {
                            // The unit attacks the map object when there is one, otherwise the
                            // target's world position.
                            OrderStrategy orderStrategy = targetOMO != null ? new AttackToPositionStrategy(person.person, targetOMO) : new AttackToPositionStrategy(person.person, target.transform.position);
                            person.person.OrderStrategy = orderStrategy;
                        }
                    }
                }
            }
            // Marking the job activated comes after all orders are issued.
            base.activate();
        }
    }
}
