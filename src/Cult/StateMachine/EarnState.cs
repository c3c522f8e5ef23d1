/*
 * Idle state variant whose exit is empty, replacing the base exit behaviour.
 */
namespace Cult.StateMachine
{
    public class EarnState : IdleState
    {
        public EarnState()
        {
        }

        public override void OnStateExit() { }
    }
}
