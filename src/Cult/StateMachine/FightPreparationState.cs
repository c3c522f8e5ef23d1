/*
 * Prepares an attack. The preparation lasts the damage-dealing share of the attack time. On entry
 * it picks a fight animation and sometimes plays a battle cry.
 */
using UnityEngine;

namespace Cult.StateMachine
{
    public class FightPreparationState : PreparationState
    {
        /// <summary>
        /// Scales attack time by a percentage: an attack time of 2 with 40 percent gives 2 × 40 /
        /// 100 = 0.8 seconds.
        /// </summary>
        protected override float PreparationDuration
        {
            get
            {
                float damagePart = actingPersonObject.PersonTypeDescriptor.damageDealingAttackTimePercentage;
                return actingPersonObject.personStats.AttackTime * damagePart / 100f;
            }
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            Visualize();
        }

        private void Visualize()
        {
            ChooseAnimation();
            PlayBattleCrySound();
        }

        /// <summary>
        /// Shooters with one attack type shoot. Units with two attack types stick-fight when the
        /// target is a building or a non-flying person within the prophet stick fight distance.
        /// Otherwise they fall through to the regular fight.
        /// </summary>
        private void ChooseAnimation()
        {
            if (actingPersonObject.IsShooting && !actingPersonObject.HasTwoAttackTypes)
            {
                actingPersonObject.ForceImmediateAnimation(EAnimationParameter.Shoot);
            }
            else
            {
                if (actingPersonObject.HasTwoAttackTypes)
                {
                    if (actingPersonObject.Target != null &&
                        ((Person.transform.position - actingPersonObject.Target.transform.position).magnitude <
                         GameFlowController.i.GameMechanicsParameters.distances.prophetStickFightDistance))
                    {
                        if (actingPersonObject.Target is Building ||
                            (actingPersonObject.Target is PersonObject && !(actingPersonObject.Target as PersonObject).IsFlying))
                        {
                            // The integer Random.Range excludes its upper bound, so variants are 1
                            // to 3 here, and 1 to 2 for Heretic below.
                            actingPersonObject.SetIntInAllAnimators(EAnimationParameter.Fight_Number, Random.Range(1, 4));
                            actingPersonObject.ForceImmediateAnimation(EAnimationParameter.StickFight);

                            return;
                        }
                    }
                }
                
                if (actingPersonObject.PersonType == EPersonType.Penitent || actingPersonObject.PersonType == EPersonType.DefenderOfFaith || actingPersonObject.PersonType == EPersonType.GodsWarrior)
                {
                    actingPersonObject.SetIntInAllAnimators(EAnimationParameter.Fight_Number, Random.Range(1, 4));
                }
                else if(actingPersonObject.PersonType == EPersonType.Heretic)
                {
                    actingPersonObject.SetIntInAllAnimators(EAnimationParameter.Fight_Number, Random.Range(1, 3));
                }
                // Prophet and Eljon use their own fight animation. Every other type uses the
                // generic one.
                if (actingPersonObject.PersonType == EPersonType.Prophet || actingPersonObject.PersonType == EPersonType.Eljon)
                {
                    actingPersonObject.ForceImmediateAnimation(EAnimationParameter.FightProphet);
                }
                else
                {
                    actingPersonObject.ForceImmediateAnimation(EAnimationParameter.Fight);
                }
            }
        }

        private void PlayBattleCrySound()
        {
            // All battle cries share one timestamp. A cry plays only if more time has passed than
            // the configured delay plus a random 0 to 15 seconds. With a delay of 20 and
            // Random.value 0.5, the gap must exceed 27.5.
            if (CGC.time - CGC.i.AudioEffectSingleton.lastBattleCryTime > GameFlowController.i.GameMechanicsParameters.timePeriods.battleCryDelay + Random.value * 15f)
            {
                CGC.i.AudioEffectSingleton.lastBattleCryTime = CGC.time;
                AudioController.AudioVoCharacterAttack(actingPersonObject.PersonType.ToString(), actingPersonObject.transform.position);
            }
        }
    }
}
