/*
 * Active state that heals the targeted person once on entry, timed by the PrayStateActive entry of
 * StateTimes.
 */
namespace Cult.StateMachine
{
    public class HealActiveState : ActiveState
    {
        public HealActiveState()
        {

        }

        internal override float ActivationTime
        {
            get { return StateTimes.PrayStateActive; }
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            PersonObject target = actingPersonObject.Target as PersonObject;

            // Healing needs a person target, faith available to heal, and a target that is damaged
            // and not fully healed.
            if (target != null && actingPersonObject.CanUseFaithToHeal() && !target.IsFullyHealed() && actingPersonObject.Target.IsDamaged())
            {
                actingPersonObject.Heal(target);
            }
        }
    }
}
