/*
 * Sets up the visuals of a conversion before the active phase. On entry it plays the convert
 * animation, marks the target as being converted and spawns start particles. The particles are
 * chosen by the actor's side and by whether the actor is a prophet. It also spawns a hand particle
 * if none is attached yet and shows the cult symbol on an inactive projector. Timing and the move
 * to the active state come from PreparationState.
 */
using UnityEngine;
using Cult.StateMachine;

namespace Cult
{
    public class ConvertPreparationState : PreparationState
    {
        private ConvertingParticles _convertingParticles;

        /// <summary>
        /// Fetches the particle set from the prefabs manager on first use and keeps it for later
        /// calls.
        /// </summary>
        protected ConvertingParticles Particles
        {
            get
            {
                if (_convertingParticles == null) {
                    _convertingParticles = PrefabsManager.Particles.convertingParticles;
                }

                return _convertingParticles;
            }
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            PersonObject fromPerson = actingPersonObject;
            // The target may not be a person. The cast then gives null, and both target effects
            // below are skipped.
            PersonObject toPerson = actingPersonObject.Target as PersonObject;

            bool isLocalPlayer = fromPerson.Cult.IsLocalPlayerTeam;

            fromPerson.ForceImmediateAnimation(EAnimationParameter.Convert);

            SpawnParticleTo(toPerson);

            if(toPerson != null) { //hack
                toPerson.VisualizeConverting(fromPerson.Position);
            }
            
            SpawnParticleFrom(isLocalPlayer);
            
            // The hand particle is stored on the person, so a converter entering this state again
            // does not get a second one.
            if (fromPerson.convertersHandParticle == null)
            {
                SpawnConvertersHandParticle(isLocalPlayer);
            }

            ConvertersProjector projector = fromPerson.ConvertersProjector;
            if (projector != null && !projector.IsActive)
            {
                projector.ShowCultSymbol(fromPerson.Cult);
            }
        }
        
        
        private void SpawnParticleTo(PersonObject target)
        {
            if (target == null) return;
            target.EffectsHandler.StartBeingConverted(actingPersonObject);
        }

        private void SpawnParticleFrom(bool isLocalPlayer)
        {
            GameObject particle;
            // Four prefabs are possible: ally or enemy, each with a prophet and a plain variant.
            if (isLocalPlayer)
            {
                particle = actingPersonObject.IsProphet ? Particles.allyConverterStartProphet : Particles.allyConverterStart;
            }
            else
            {
                particle = actingPersonObject.IsProphet ? Particles.enemyConverterStartProphet : Particles.enemyConverterStart;
            }
            actingPersonObject.EffectsHandler.SpawnConverterParticles(particle);
        }

        private void SpawnConvertersHandParticle(bool isLocalPlayer)
        {
            GameObject particle;
            if (isLocalPlayer) {
                particle = actingPersonObject.IsProphet ? Particles.allyConverterHandProphet : Particles.allyConverterHand;
            }
            else {
                particle = actingPersonObject.IsProphet ? Particles.enemyConverterHandProphet : Particles.enemyConverterHand;
            }
            actingPersonObject.convertersHandParticle = PoolManager.Spawn(particle, actingPersonObject.HandTransform);
        }
    }
}
