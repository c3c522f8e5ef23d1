/*
 * Base for short "active" person states in which the actual interaction takes effect. Entering
 * resets the elapsed time, locks the state and records when it started. Each frame the state keeps
 * the person facing the target and, once ActiveStateDuration has passed, switches to the idle
 * state of the current interaction. Exiting unlocks the state again.
 */
using Cult.StateMachine;
using UnityEngine;

namespace Cult.StateMachine
{
    public class ActiveState:PersonState
    {
        private GameMechanicsParameters.StateTimes _stateTimes;
        private float _time;

        protected ActiveState(): base()
        {

        }

        /// <summary>
        /// Read from GameFlowController on first access and cached.
        /// </summary>
        protected GameMechanicsParameters.StateTimes StateTimes
        {
            get
            {
                if(_stateTimes == null)
                {
                    _stateTimes = GameFlowController.i.GameMechanicsParameters.stateTimes;
                }
                return _stateTimes;
            }
        }

        public override void Activate()
        {
        }

        public override void Deactivate()
        {
            End();
        }

        public override void OnStateEnter()
        {
            _time = 0;
            // Stays locked until OnStateExit.
            Locked = true;
            actingPersonObject.lastActiveStateTime = Time.timeSinceLevelLoad;
            base.OnStateEnter();
        }

        public override void Update()
        {
            _time += Time.deltaTime;
            if (actingPersonObject.Target != null)
            {              
               // Keeps facing the target for the whole duration, following its movement.
               actingPersonObject.MovementCommander.ForceLookAt(actingPersonObject.Target.Position);
            }
            // _time counts from 0 on entry, so the state lasts ActiveStateDuration seconds of
            // frame time.
            if (_time >= ActiveStateDuration)
            {
                End();
            }
        }

        protected void End()
        {
            // Leaves through the interaction's idle state, never directly to another active state.
            StateMachine.ChangeState(ActiveInteraction.GetIdleState());
        }

        public override void OnStateExit()
        {
            base.OnStateExit();
            Locked = false;
        }
    }
}
