/*
 * Idle state variant whose exit is empty, replacing the base exit behaviour.
 */
namespace Cult.StateMachine
{
    public class ConvertState : IdleState
    {
        public ConvertState()
        {
        }

        public override void OnStateExit() { }
    }
}
