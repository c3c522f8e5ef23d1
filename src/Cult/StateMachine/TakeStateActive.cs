/*
 * On entry, collects the current target if it is a CollectableObject. Any other target, or none,
 * is ignored. The activation time comes from StateTimes.
 */
namespace Cult.StateMachine
{
    public class TakeStateActive : ActiveState
    {
        internal override float ActivationTime => StateTimes.TakeStateActive;

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            CollectableObject collectableObject = actingPersonObject.Target as CollectableObject;
            if (collectableObject != null)
            {
                collectableObject.Collect(actingPersonObject);
            }
        }
    }
}
