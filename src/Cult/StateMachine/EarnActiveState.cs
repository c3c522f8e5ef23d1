using Cult;

namespace Cult.StateMachine
{
    /// <summary>
    /// Active state that makes the target earn through the acting person once on entry, if that
    /// person gathers there and the target can store more.
    /// </summary>
    public class EarnActiveState : ActiveState
    {
        public EarnActiveState()
        {

        }

        internal override float ActivationTime
        {
            get { return StateTimes.EarnStateActive; }
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            OnMapObject target = actingPersonObject.Target;
            // Earning needs the acting person to be gathering at the target and the target to have
            // storage left.
            if (target.IsObjectGathering(actingPersonObject) && target.CanStoreMoreResources)
            {
                target.Earn(actingPersonObject);
            }
        }
    }
}
