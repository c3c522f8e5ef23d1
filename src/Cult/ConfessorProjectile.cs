/*
 * Projectile that uses the generic human and robot hit particles for its impacts.
 */
using UnityEngine;

namespace Cult {
    public class ConfessorProjectile : Projectile {
        protected override GameObject NormalHitParticle => OnHitParticles.genericHitHuman;

        protected override GameObject RoboticHitParticle => OnHitParticles.genericHitRobot;
    }
}
