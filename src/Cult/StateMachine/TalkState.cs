/*
 * Idle state variant whose exit is empty, replacing the base exit behaviour.
 */
namespace Cult.StateMachine
{
    public class TalkState : IdleState
    {
        public TalkState()
        {
        }

        public override void OnStateExit() { }
    }
}
