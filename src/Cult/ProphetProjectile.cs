/*
 * Projectile whose hits show the lightning particle for both normal and robotic targets.
 */
using UnityEngine;

namespace Cult {
    public class ProphetProjectile : Projectile {
        protected override GameObject NormalHitParticle => OnHitParticles.prophetLightningHit;

        protected override GameObject RoboticHitParticle => OnHitParticles.prophetLightningHit;
    }
}
