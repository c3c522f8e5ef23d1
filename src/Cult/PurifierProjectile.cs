/*
 * Projectile that shows the purifier hit particle, with its robotic variant for robotic targets.
 */
using UnityEngine;

namespace Cult {
    public class PurifierProjectile : Projectile {
        protected override GameObject NormalHitParticle => OnHitParticles.purifierHit;

        protected override GameObject RoboticHitParticle => OnHitParticles.purifierHitRobot;
    }
}
