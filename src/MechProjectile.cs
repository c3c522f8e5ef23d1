/*
 * Projectile that uses the ascendent-one hit particles, with the robot variant for robotic
 * targets.
 */
using UnityEngine;

public class MechProjectile : Cult.Projectile {
    protected override GameObject NormalHitParticle => OnHitParticles.ascendentOneHit;

    protected override GameObject RoboticHitParticle => OnHitParticles.ascendentOneHitRobot;
}
