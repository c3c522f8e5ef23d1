/*
 * On entry, looks up the person's type descriptor. If one exists and at least five seconds have
 * passed since lastTimeScreamed, it stamps lastTimeScreamed with the current CGC.time. The state
 * ends after the default one-second effect.
 */
namespace Cult.StateMachine
{
    public class BeingAttackedState : EffectState
    {
        public BeingAttackedState()
        {
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            PersonTypeDescriptor descriptor = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors.Find(actingPersonObject);

            if (descriptor != null 
                && CGC.time - actingPersonObject.lastTimeScreamed >= 5f)
            {
                actingPersonObject.lastTimeScreamed = CGC.time;
            }
        }
    }
}
