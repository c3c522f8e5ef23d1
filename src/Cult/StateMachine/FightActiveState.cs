/*
 * Active state for one attack: on entry it hits the target once if it is close enough and the
 * attacker is standing still. Its length is the part of the attack time left after the
 * damage-dealing percentage, after which ActiveState returns to idle.
 */
namespace Cult.StateMachine
{
    public class FightActiveState : ActiveState
    {
        private float _maxActivationDistance;

        public FightActiveState()
        {

        }

        internal override float ActivationTime
        {
            get { return StateTimes.FightStateActive; }
        }

        protected override float ActiveStateDuration
        {
            get
            {
                float attackTime = actingPersonObject.personStats.AttackTime;
                float damageDealingAttackTimePercentage = actingPersonObject.PersonTypeDescriptor.damageDealingAttackTimePercentage;
                // E.g. AttackTime 2.0 s and a percentage of 25 give 2.0 × 75 / 100 = 1.5 s.
                float damageDealingPartOfAttack = attackTime * (100 - damageDealingAttackTimePercentage) / 100;
                return damageDealingPartOfAttack;
            }
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            if (actingPersonObject.Target == null || actingPersonObject.Target.IsDead())
            {
                // A missing or dead target ends the state at once.
                End();
                return;
            }

            if (actingPersonObject.Target.IsShownForLocalPlayer)
            {
                _maxActivationDistance = actingPersonObject.InteractionDeactivationRange(actingPersonObject.Target);
                // Compares squared flat distances, so no square root is needed; damage also needs
                // the attacker not to be walking.
                if (actingPersonObject.FlatDistanceFromSqr(actingPersonObject.Target) < _maxActivationDistance * _maxActivationDistance 
                    && actingPersonObject.IsWalking == false)
                {
                    actingPersonObject.Target.doDamage(actingPersonObject.person, false);

                }
                // Recorded whenever the target is shown to the local player, even if no damage was
                // dealt.
                actingPersonObject.lastTimeFight = CGC.time;
            }
        }
    }
}
