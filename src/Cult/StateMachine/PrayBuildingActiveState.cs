/*
 * On entry, makes the person pray at its current target. This happens only when the target reports
 * that this person is gathering from it and that it can store more resources. Timing comes from
 * StateTimes.
 */
using UnityEngine;

namespace Cult.StateMachine
{
    public class PrayBuildingActiveState : ActiveState
    {
        internal override float ActivationTime => StateTimes.PrayBuildingStateActive;

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            OnMapObject onMapObject = actingPersonObject.Target;
            if (onMapObject.IsObjectGathering(actingPersonObject)
                && onMapObject.CanStoreMoreResources)
            {
                onMapObject.Pray(actingPersonObject);
            }
        }
    }
}
