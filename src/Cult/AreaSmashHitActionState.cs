/*
 * Plays an area smash. Entry spawns a start particle at the person turned toward the action's
 * target, starts the animation and reads the time of the impact event from the clip. Update waits
 * until the timer reaches that time and then runs the impact once. The impact spawns a particle at
 * the person, casts a cone forward that damages persons and buildings, and stops the animation.
 * The cone's radius and angle come from a shared descriptor that is looked up once and cached, not
 * from the action instance.
 */
using UnityEngine;

namespace Cult
{
    public class AreaSmashHitActionState : ActionState
    {
        private float _impactTime;
        private AreaSmashHitActionDescriptor _descriptor;
        /// <summary>
        /// Update keeps running while the timer stays past the impact time, so this flag limits the
        /// impact to a single run.
        /// </summary>
        private bool _beforeImpact = true;

        private AreaSmashHitActionDescriptor Descriptor
        {
            get
            {
                if (_descriptor == null)
                {
                    _descriptor = GameFlowController.i.PrefabsManager.actionDescriptors.AreaSmashHitAction;
                }

                return _descriptor;
            }
        }

        public AreaSmashHitActionState(ActionBase action) : base(action)
        {
        }

        public AreaSmashHitActionState()
        {
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();
            GameObject initialParticle = GameFlowController.i.PrefabsManager.Particles.skillsParticles.areaSmashHitParticles.AreaSmashHit_Start;

            GameObject instantiatedParticlePooled = CGC.i.poolManager.SpawnAndDespawnAfter(
                initialParticle,
                actingPersonObject.transform.position,
                Quaternion.identity
            );

            instantiatedParticlePooled.transform.LookAt(_action.TargetOfActionPosition);
            actingPersonObject.StartAnimation(EAnimationParameter.AreaSmashHit);

            // The raw event time is used with no speed multiplier, so the impact follows the
            // clip's own timing.
            _impactTime = actingPersonObject.EventTime("Penitent_attackSmash", "AreaSmashHit_Impact");
        }

        public override void Update()
        {
            base.Update();

            if (_beforeImpact && _timer >= _impactTime)
            {
                _beforeImpact = false;
                Impact();
            }
        }

        private void Impact()
        {
            GameObject impactParticle = GameFlowController.i.PrefabsManager.Particles.skillsParticles.areaSmashHitParticles.AreaSmashHit_Impact;
            SpawnParticleInPosition(impactParticle);
            DoDamageInCone();
            actingPersonObject.StopAnimation(EAnimationParameter.AreaSmashHit);
        }

        private void SpawnParticleInPosition(GameObject areaSmashHitParticle)
        {
            Vector3 position = actingPersonObject.Position;
            Quaternion rotation = actingPersonObject.Rotation;

            CGC.i.poolManager.SpawnAndDespawnAfter(areaSmashHitParticle, position, rotation);
        }

        private void DoDamageInCone()
        {
            // The cone runs along the person's forward direction at the moment of impact, not
            // toward the target point the start particle faced.
            var hits = PhysicsExtensions.ConeCastAll(
                actingPersonObject.Position,
                Descriptor.coneRadius,
                actingPersonObject.transform.forward,
                Descriptor.coneAngle,
                PersonsAndBuildingsLayerMask
            );

            TryToDoDamageToHits(hits);
        }
    }
}
