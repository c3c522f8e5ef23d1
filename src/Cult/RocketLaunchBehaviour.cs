/*
 * Drives the visuals of a two-sided rocket launch. It plays paired charging, start and impact
 * particle systems, places pooled danger-zone markers at bombardment positions and spawns pooled
 * explosions at hit points. PrepareRocketLaunch plays the charging effects, and RocketLaunchStart
 * plays the start and impact effects with a launch sound at this object's position.
 */
using UnityEngine;

namespace Cult {
    public class RocketLaunchBehaviour : MonoBehaviour {
        public ParticleSystem RocketLaunchVFXStartR;
        public ParticleSystem RocketLaunchVFXStartL;

        public ParticleSystem RocketLaunchVFXImpactR;
        public ParticleSystem RocketLaunchVFXImpactL;

        public ParticleSystem RocketLaunchVFXChargingR;
        public ParticleSystem RocketLaunchVFXChargingL;

        [Space(10)] public GameObject explosion;
        [Space(10)] public RocketLaunchImpact rocketLaunchVfxDangerZone;
        [Space(10)] public GameObject rocketLaunchVfxSpecialDangerZone;

        private GameObject _specialDangerZone;

        internal void SpawnTarget(RocketData rocketData) {
            // Each call spawns a separate danger zone and initialises it with the rocket's data,
            // and this class keeps no reference to it.
            RocketLaunchImpact rocketLaunchImpact = CGC.i.poolManager.Spawn(rocketLaunchVfxDangerZone, rocketData.bombardmentPosition);
            rocketLaunchImpact.Initialize(rocketData);
        }

        internal void SpawnSpecialTarget(Vector3? targetPosition) {
            // Any previous special zone is removed first, so at most one is tracked, and a null
            // position only clears it.
            DespawnSpecialTarget();
            if (targetPosition != null && rocketLaunchVfxSpecialDangerZone != null) {
                _specialDangerZone = CGC.i.poolManager.Spawn(rocketLaunchVfxSpecialDangerZone, targetPosition.Value);
            }
        }

        internal void DespawnSpecialTarget() {
            if (_specialDangerZone != null) {
                CGC.i.poolManager.Despawn(ref _specialDangerZone, 0f);
            }
        }

        public void SpawnExplosion(Vector3 rocketHitPosition, float rocketRadius) {
            // The explosion is spawned unparented at the hit position and despawned after 10.
            CGC.i.poolManager.SpawnAndDespawnAfterWithGlobalPosition(explosion, rocketHitPosition, null, 10);
        }

        private void RocketLaunchStart() {
            AudioController.AudioSfxRocketLaunch(transform.position);
            RocketLaunchVFXStartR.Play();
            RocketLaunchVFXStartL.Play();

            RocketLaunchVFXImpactR.Play();
            RocketLaunchVFXImpactL.Play();
        }

        private void PrepareRocketLaunch() {
            RocketLaunchVFXChargingR.Play();
            RocketLaunchVFXChargingL.Play();

        }
    }
}
