/*
 * Active state that attempts to conquer the targeted building. On entry it calls TryConquer once,
 * and only for a conquerable building of another cult. Each frame it leaves through backingState,
 * rather than the idle state, as soon as the target is gone or has become an ally.
 */
using UnityEngine;

namespace Cult.StateMachine
{
    public class ConquerActiveState:ActiveState
    {
        /// <summary>
        /// State to return to on Deactivate; must be set before the state can deactivate.
        /// </summary>
        internal IdleState backingState;

        public ConquerActiveState() : base()
        {

        }

        internal override float ActivationTime
        {
            get { return StateTimes.ConquerStateActive; }
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            if (actingPersonObject.Target == null)
            {
                return;
            }
            
            Building building = actingPersonObject.Target.GetComponent<Building>();
            // Only a building that is conquerable and belongs to another cult is attempted; any
            // other target simply lets the state run out.
            if (building != null && building.conquerable && building.Cult != actingPersonObject.Cult)
            {
                building.TryConquer(actingPersonObject);
            }
        }

        public override void Update()
        {
            base.Update();
            // The target turning allied, for example after a successful conquest, ends the state
            // early.
            if (actingPersonObject.Target == null || actingPersonObject.IsAllyTo(actingPersonObject.Target))
            {
                Deactivate();
            }
        }

        public override void Deactivate()
        {
            // Forces the idle animation, since leaving through backingState skips the usual idle
            // transition.
            actingPersonObject.ForceImmediateAnimation(EAnimationParameter.Idle);
            StateMachine.ChangeState(backingState);
        }


    }
}
