/*
 * Projectile that reuses the purifier hit particles for normal and robotic targets.
 */
using UnityEngine;

public class ShooterProjectile : Cult.Projectile {
    protected override GameObject NormalHitParticle => OnHitParticles.purifierHit;

    protected override GameObject RoboticHitParticle => OnHitParticles.purifierHitRobot;
}
