using UnityEngine;
using DG.Tweening;
using Cult.StateMachine;

namespace Cult
{
    public class HealPreparationState : PreparationState
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            var personTarget = actingPersonObject.Target as PersonObject;
            if (personTarget != null && actingPersonObject.CanUseFaithToHeal())
            {
                AutoHealParticle particleInfo = PrefabsManager.Particles.skillsParticles.autohealparticle;
                // The healer particle is used for a fully healed target, and the burst and text
                // for one still wounded; the branches are checked in that order.
                if (personTarget.IsFullyHealed())
                {
                    if (actingPersonObject.healerParticle == null)
                    {
                        GameObject particle = particleInfo.healerParticle;
                        actingPersonObject.healerParticle = PoolManager.Spawn(particle, actingPersonObject.transform);
                    }
                    
                    personTarget.EffectsHandler.StartHealing(actingPersonObject);
                    
                }
                else
                {
                    actingPersonObject.ForceImmediateAnimation(EAnimationParameter.PrayPerson);
                    MakeFloatingText();
                    personTarget.EffectsHandler.BurstEffect(particleInfo.burst);
                }
            }
        }

        private void MakeFloatingText()
        {
            var textPosition = actingPersonObject.Target.transform.position;
            
            int healingCount = actingPersonObject.personStats.Heal;
            int playerId = actingPersonObject.Cult.player.playerId;
            
            // The displayed amount is the heal stat, not the HP actually restored.
            CGC.i.FloatingTextManager.SyncCreateText(textPosition, $"+{healingCount}", ColorCoding.healColor, playerId);
        }
    }
}
