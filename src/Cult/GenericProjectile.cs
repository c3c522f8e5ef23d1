/*
 * Default projectile that shows the generic human or robot hit particle on impact.
 */
using UnityEngine;

namespace Cult {
    public class GenericProjectile : Projectile {
        protected override GameObject NormalHitParticle => OnHitParticles.genericHitHuman;

        protected override GameObject RoboticHitParticle => OnHitParticles.genericHitRobot;
    }
}
