/*
 * Shotgun projectile that uses the generic human and robot hit particles on impact.
 */
using UnityEngine;

namespace Cult {
    public class FalinShotgunProjectile : Projectile {
        protected override GameObject NormalHitParticle => OnHitParticles.genericHitHuman;

        protected override GameObject RoboticHitParticle => OnHitParticles.genericHitRobot;
    }
}
