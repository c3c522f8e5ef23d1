/*
 * On entry plays the building-prayer animation and spawns two effects, each only if the person
 * does not already hold one. The first is a temple-mined particle, shown or hidden by fog of war.
 * The second is a set of faith trails aimed at the point on the target closest to the person.
 */
using UnityEngine;
using Cult.StateMachine;

namespace Cult
{
    public class PrayBuildingPreparationState : PreparationState
    {
        public override void OnStateEnter()
        {
            base.OnStateEnter();

            actingPersonObject.ForceImmediateAnimation(EAnimationParameter.PrayBuilding);

            OnMapObject temple = actingPersonObject.Target;
            
            SpawnVfXes(temple);
        }

        private void SpawnVfXes(OnMapObject temple)
        {
            if (actingPersonObject.earningParticle == null)
            {
                var particles = PrefabsManager.Particles;
                // The allied or enemy prefab is picked by whether the person's cult is on the
                // local player's team.
                GameObject prefab = actingPersonObject.Cult.IsLocalPlayerTeam ? particles.allyTempleMined : particles.enemyTempleMined;
                GameObject particle = PoolManager.Spawn(prefab, actingPersonObject.transform);
                actingPersonObject.earningParticle = particle;
                
                // The particle's renderers join the person's renderers and start with the
                // fog-of-war visibility of the person's position.
                Renderer[] particleRenderers = particle.GetComponentsInChildren<Renderer>();
                actingPersonObject.AddToRenderers(particleRenderers);

                bool visible = FogOfWar.IsPositionRevealedByFaction(actingPersonObject.Position, FogOfWar.RevealFactionInt);
                foreach (var renderer in particleRenderers) {
                    renderer.enabled = visible;
                }
            }
            
            if (actingPersonObject.prayTrailsVFX == null)
            {
                // Every gravity-point component inside the spawned trails gets this hit point as
                // its target.
                Transform hitPoint = temple.GetClosestHitPoint(actingPersonObject.transform.position).point;

                RFX1_ParticleGravityPoint trailPrefab = actingPersonObject.Cult.IsLocalPlayerFaction
                    ? GameFlowController.i.PrefabsManager.Particles.faithParticles.faithTrails
                    : GameFlowController.i.PrefabsManager.Particles.faithParticles.faithTrailsEnemy;
                
                actingPersonObject.prayTrailsVFX = PoolManager.Spawn(trailPrefab, actingPersonObject.ChestTransform);
                RFX1_ParticleGravityPoint[] trails = actingPersonObject.prayTrailsVFX.GetComponentsInChildren<RFX1_ParticleGravityPoint>();
                foreach (RFX1_ParticleGravityPoint trail in trails) {
                    trail.target = hitPoint;    
                }
            }
        }
    }
}
