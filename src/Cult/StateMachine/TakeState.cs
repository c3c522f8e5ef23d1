/*
 * Idle state variant whose exit is empty, replacing the base exit behaviour.
 */
namespace Cult.StateMachine
{
    public class TakeState : IdleState
    {
        public TakeState()
        {
        }

        public override void OnStateExit() { }
    }
}
