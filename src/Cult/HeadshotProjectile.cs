/*
 * Headshot projectile that uses the headshot skill's hit particles. On arrival, if it has a damage
 * source, it calls doDamage on the target before running the base arrival handling.
 */
using UnityEngine;

namespace Cult {
    public class HeadshotProjectile : Projectile {
        protected override GameObject NormalHitParticle => GameFlowController.i.PrefabsManager.Particles.skillsParticles.headShotParticle.HeadShotOnTarget;

        protected override GameObject RoboticHitParticle => GameFlowController.i.PrefabsManager.Particles.skillsParticles.headShotParticle.HeadShotOnTargetRobotic;

        protected override void ReachedDestination() {
            if (_damageSource != null) {
                _target.doDamage(_damageSource, true);
            }

            base.ReachedDestination();
        }
    }
}
