/*
 * Gives one person a set of attached visual and sound effects. The constructor creates a separate
 * holder object named after the person, puts it under the shared effects parent, and builds the
 * healing and conversion particle controllers on it. The holder is not parented to the person, so
 * CustomFixedUpdate must be called each physics step to copy the person's position onto it. Faith
 * release, faith intake and burst effects are pooled instances spawned under the holder and
 * despawned after 5 seconds. The converter particle sits under the person's own transform instead.
 * Once the person dies, and only if it should be cleaned, the holder is destroyed after a delay.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

namespace Cult
{
    public class EffectsHandler
    {
        /// <summary>
        /// Seconds between a cleanable death and destruction of the holder; it is longer than the
        /// 5-second lifetime given to the pooled bursts spawned under it.
        /// </summary>
        private const float EFFECTS_HANDLER_DESTROY_DELAY = 10f;

        private Transform _parent;
        private PersonObject _subject;
        private PoolManager _poolManager;
        private FaithParticles _faithParticles;

        private BeingHealedBeingParticleController _beingHealed;
        private BeingConvertedParticleController _beingConverted;

        private GameObject _converterParticle;

        internal EffectsHandler(PersonObject subject)
        {
            _subject = subject;
            _subject.RegisterOnDeath(RemoveEffectHandler);

            _parent = new GameObject($"Effect Handler: {_subject.Name}").transform;
            // Both checks write the same emitter, so a prophet named Preacher ends with the
            // prophet event because that one is assigned second.
            if (_subject.Name == "Preacher")
            {
                _parent. GetOrAddComponent<FMODUnity.StudioEventEmitter>().Event = "event:/SFX/Characters/ConversionAndFaith/under_conversion";
            }
            
            if (_subject.IsProphet)
            {
                _parent. GetOrAddComponent<FMODUnity.StudioEventEmitter>().Event = "event:/SFX/Characters/ConversionAndFaith/under_conversion_prophet";
            }

            _parent.SetParent(CGC.i.parents.effectsHandlersParent);

            _beingHealed = new BeingHealedBeingParticleController(_subject, _parent);
            _beingConverted = new BeingConvertedParticleController(_subject, _parent);
        }

        /// <summary>
        /// Fetched from the shared game controller on first use and then cached; a null or
        /// destroyed reference is fetched again.
        /// </summary>
        protected PoolManager PoolManager
        {
            get
            {
                if (_poolManager == null)
                {
                    _poolManager = CGC.i.poolManager;
                }

                return _poolManager;
            }
        }

        public FaithParticles FaithParticles
        {
            get
            {
                if (_faithParticles == null)
                {
                    _faithParticles = GameFlowController.i.PrefabsManager.Particles.faithParticles;
                }

                return _faithParticles;
            }
        }

        /// <summary>
        /// Death callback registered in the constructor. It unregisters only when the owner should
        /// be cleaned, and destroying the holder also destroys every effect still parented to it.
        /// </summary>
        private void RemoveEffectHandler(OnMapObject owner)
        {
            if (owner.ShouldCleanAfterDeath())
            {
                owner.UnregisterOnDeath(RemoveEffectHandler);
                Object.Destroy(_parent.gameObject, EFFECTS_HANDLER_DESTROY_DELAY);
            }
        }

        internal void CustomFixedUpdate()
        {
            if (_parent != null && _subject != null)
            {
                _parent.transform.position = _subject.transform.position;
            }
        }

        /// <summary>
        /// Spawns at most one converter particle at a time, under the subject's transform so it
        /// follows the person without CustomFixedUpdate; later calls are ignored until
        /// DespawnConverterParticles clears the field.
        /// </summary>
        internal void SpawnConverterParticles(GameObject particle)
        {
            if (_converterParticle == null)
            {
                _converterParticle = PoolManager.Spawn(particle, _subject.transform);
            }
        }
        
        internal void DespawnConverterParticles()
        {
            if (_converterParticle != null)
            {
                PoolManager.Despawn(_converterParticle, 0f);
                _converterParticle = null;
            }
        }

        internal void StartBeingConverted(PersonObject converter)
        {
            _beingConverted.StartTreating(converter);
        }

        internal void StopBeingConverted(PersonObject converter)
        {
            _beingConverted.StopTreating(converter);
        }

        internal void ForceStopBeingConverted()
        {
            _beingConverted.ForceStop();
        }

        /// <summary>
        /// Chooses one of four prefabs from two checks, the local player's team or not and mech or
        /// not; for example, an enemy mech gets mechEnemyFaithRelease.
        /// </summary>
        internal void SpawnAndDespawnFaithReleaseParticles()
        {
            GameObject faithRelease;
            if (_subject.Cult.IsLocalPlayerTeam)
            {
                faithRelease = _subject.IsMech 
                    ? FaithParticles.mechAllyFaithRelease
                    : FaithParticles.allyFaithRelease;
            }
            else
            {
                faithRelease = _subject.IsMech 
                    ? FaithParticles.mechEnemyFaithRelease 
                    : FaithParticles.enemyFaithRelease;
            }

            PoolManager.SpawnAndDespawnAfter(faithRelease, _parent, 5f);
        }

        internal void SpawnAndDespawnFaithIntakeParticles()
        {
            GameObject faithIntake;
            if (_subject.Cult.IsLocalPlayerTeam)
            {
                faithIntake = _subject.IsMech 
                    ? FaithParticles.mechAllyFaithIntake
                    : FaithParticles.allyFaithIntake;
            }
            else
            {
                faithIntake = _subject.IsMech 
                    ? FaithParticles.mechEnemyFaithIntake
                    : FaithParticles.enemyFaithIntake;
            }

            PoolManager.SpawnAndDespawnAfter(faithIntake, _parent, 5f);
        }

        internal void StartHealing(PersonObject healer)
        {
            _beingHealed.StartTreating(healer);
        }

        internal void StopBeingHealed(PersonObject healer)
        {
            _beingHealed.StopTreating(healer);
        }

        internal void ForceStopBeingHealed()
        {
            _beingHealed.ForceStop();
        }

        internal void BurstEffect(GameObject burstParticles)
        {
            PoolManager.SpawnAndDespawnAfter(burstParticles, _parent, 5f);
        }
    }
}
