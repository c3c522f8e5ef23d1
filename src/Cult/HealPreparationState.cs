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
                // A wounded target gets the healer particle, the being-healed effect (stopped once
                // it is fully healed), and the burst and text of the coming heal; a fully healed
                // target, which HealActiveState does not heal, gets none of them.
                if (!personTarget.IsFullyHealed())
                {
                    if (actingPersonObject.healerParticle == null)
                    {
                        GameObject particle = particleInfo.healerParticle;
                        actingPersonObject.healerParticle = PoolManager.Spawn(particle, actingPersonObject.transform);
                    }
                    
                    personTarget.EffectsHandler.StartHealing(actingPersonObject);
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
