/*
 * An active state that takes its activation time from StateTimes.ScanForHidenStateActive and has
 * no other behaviour.
 */
namespace Cult.StateMachine
{
    public class ScanForHidenStateActive : ActiveState
    {
        internal override float ActivationTime => StateTimes.ScanForHidenStateActive;
    }
}
