/*
 * Projectile that shows the falinLateHit particle, or falinLateHitRobot on robotic targets.
 */
using UnityEngine;

namespace Cult {
    public class FalinLateProjectile : Projectile {
        protected override GameObject NormalHitParticle => OnHitParticles.falinLateHit;

        protected override GameObject RoboticHitParticle => OnHitParticles.falinLateHitRobot;
    }
}
