/*
 * Waits between actions. On activation it goes to conquer preparation when the target is a
 * conquerable building hostile to the person, keeping itself as the state to return to. Otherwise
 * it goes to the interaction's preparation state.
 */
namespace Cult.StateMachine
{
    public class IdleState : PersonState
    {
        protected IdleState() { }

        public override void Activate()
        {
            Building conquerTarget = null;
            if (actingPersonObject.Target != null)
            {
                conquerTarget = actingPersonObject.Target as Building;
            }

            if (conquerTarget != null && conquerTarget.conquerable && actingPersonObject.IsHostileTo(conquerTarget))
            {
                var conquerState = new ConquerPreparationState();
                conquerState.backingState = this;
                StateMachine.ChangeState(conquerState);
            }
            else
            {
                StateMachine.ChangeState(ActiveInteraction.GetPreparationState());
            }
        }

        public override void Deactivate() { }
    }
}
