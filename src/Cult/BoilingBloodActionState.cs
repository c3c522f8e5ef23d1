/*
 * Kills the chosen target and turns it into an explosion that hurts nearby enemies. Entry stores
 * the target, reads the time of the explosion event from the animation, starts the animation and
 * spawns five-second particles on the caster and on the target. Once the timer passes that time,
 * Update runs the explosion once. The target is killed and its model hidden. Every non-ally person
 * within the descriptor's radius then takes splash damage, scaled by a distance curve.
 */
using UnityEngine;

namespace Cult
{
    public class BoilingBloodActionState : ActionState
    {
        private float _explodeTime;
        private OnMapObject _target;

        private bool _waitingForExplosion = true;

        public BoilingBloodActionState(ActionBase action) : base(action)
        {
        }

        public BoilingBloodActionState()
        {
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            // Stored at entry, so the explosion centres on this object even if the action's target
            // changes afterwards.
            _target = _action.targetOfAction;
            _explodeTime = actingPersonObject.EventTime("Prophet_BoilingBlood", "BoilBlood");
            actingPersonObject.StartAnimation(EAnimationParameter.BoilingBlood);
            SpawnStartingParticles();
        }

        private void SpawnStartingParticles()
        {
            BoilingBloodParticles settings = GameFlowController.i.PrefabsManager.Particles.skillsParticles.boilingBloodParticles;
            PoolManager.SpawnAndDespawnAfter(settings.boilingBloodOnProphet, actingPersonObject.transform, 5.0f);
            PoolManager.SpawnAndDespawnAfter(settings.boilingBloodOnClick, _action.targetOfAction.transform, 5.0f);
        }

        public override void Update()
        {
            base.Update();

            if (_waitingForExplosion && _timer >= _explodeTime)
            {
                // Cleared before the explosion runs, so later frames past the event time do
                // nothing.
                _waitingForExplosion = false;
                SpawnExplosionParticle();
                Explode();
            }
        }

        private void Explode()
        {
            _target.Kill(actingPersonObject);
            _target.model.SetActive(false);

            var descriptor = GameFlowController.i.PrefabsManager.actionDescriptors.BoilingBlood;
            float explosionRadius = descriptor.scaleOfAction;
            float explodePower = descriptor.powerOfAction;
            AnimationCurve damageDistanceSpread = descriptor.damageDistanceSpread;
            
            // The sphere is centred on the killed target's position, and only the persons layer is
            // tested.
            Collider[] colliders = Physics.OverlapSphere(_target.transform.position, explosionRadius, (int)PersonsLayerMask);

            foreach (Collider col in colliders)
            {
                PersonObject personObject = col.gameObject.GetComponent<PersonObject>();

                if (personObject != null && !actingPersonObject.IsAllyTo(personObject))
                {
                    float distance = (personObject.transform.position - _target.transform.position).magnitude;
                    // For example, with radius 6 a person 3 units away gives 0.5. A curve value of
                    // 0.8 times power 100 then deals 80 damage.
                    float normalizedDistance = distance / explosionRadius;
                    float personDmg = damageDistanceSpread.Evaluate(normalizedDistance) * explodePower;
                    SplashDamage damage = new SplashDamage(personDmg, actingPersonObject);
                    personObject.doDamage(damage, true);
                    personObject.DamageVisualisation(actingPersonObject);
                }
            }
        }

        private void SpawnExplosionParticle()
        {
            var boilingBloodEffect = GameFlowController.i.PrefabsManager.Particles.skillsParticles.boilingBloodParticles.boilingBloodOnTarget;
            Vector3 position = _target.transform.position;
            // The pooled object's lifetime is taken from the particle system's main duration, so
            // it is returned once the effect has played.
            float lifetime = boilingBloodEffect.GetComponent<ParticleSystem>().main.duration;
            CGC.i.poolManager.SpawnAndDespawnAfter(boilingBloodEffect, position, lifetime);
        }
    }
}
