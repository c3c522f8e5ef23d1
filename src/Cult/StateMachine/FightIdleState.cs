/*
 * Idle state variant whose exit is empty, replacing the base exit behaviour.
 */
namespace Cult.StateMachine
{
    public class FightIdleState : IdleState
    {
        public FightIdleState()
        {
        }

        public override void OnStateExit() { }
    }
}
