/*
 * An active state that takes its activation time from StateTimes.HideStateActive and has no other
 * behaviour.
 */
namespace Cult.StateMachine
{
    public class HideStateActive : ActiveState
    {
        internal override float ActivationTime => StateTimes.HideStateActive;
    }
}
