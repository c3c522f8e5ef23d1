/*
 * Idle state variant whose exit is empty, replacing the base exit behaviour.
 */
namespace Cult.StateMachine
{
    public class ConquerState : IdleState
    {
        public ConquerState()
        {
        }

        public override void OnStateExit() { }
    }
}
