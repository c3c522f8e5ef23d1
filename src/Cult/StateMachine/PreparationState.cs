/*
 * Timed windup before an action. It counts time from entry, turns the person toward its target
 * each update, and calls End once PreparationDuration is reached. By default End changes to the
 * active state.
 */
namespace Cult.StateMachine
{
    public class PreparationState : PersonState
    {
        private float _time;
        private float _speed;

        public override void Activate() { }

        /// <summary>
        /// Deactivating falls back to the interaction's idle state.
        /// </summary>
        public override void Deactivate()
        {
            StateMachine.ChangeState(ActiveInteraction.GetIdleState());
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            _time = 0;
        }

        public override void Update()
        {
            _time += UnityEngine.Time.deltaTime;
            if (actingPersonObject.Target != null)
                actingPersonObject.MovementCommander.ForceLookAt(true, actingPersonObject.Target.Position); 
            if (_time >= PreparationDuration) {
                End();
            }
        }

        protected virtual void End()
        {
            StateMachine.ChangeState(ActiveInteraction.GetActiveState());
        }
    }
}
