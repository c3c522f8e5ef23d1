/*
 * Melee fight behaviour for penitents that supplies penitent hit particles for normal and robotic
 * targets.
 */
using UnityEngine;

namespace Cult {
    public class PenitentFightBehaviour : FightBehaviour {
        protected override GameObject OnHitParticleNormal => OnHitParticles.penitentHit;

        protected override GameObject OnHitParticleRobotic => OnHitParticles.penitentHitRobot;
    }
}
