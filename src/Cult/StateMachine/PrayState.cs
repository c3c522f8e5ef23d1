/*
 * Idle state variant whose exit is empty, replacing the base exit behaviour.
 */
namespace Cult.StateMachine
{
    public class PrayState : IdleState
    {
        public PrayState()
        {
        }

        public override void OnStateExit() { }
    }
}
