/*
 * Melee fight behaviour for heretics that uses heretic hit particles and can play a staff flash
 * effect.
 */
using UnityEngine;

namespace Cult {
    public class HereticFightBehaviour : FightBehaviour {
        public ParticleSystem staffFlash;

        protected override GameObject OnHitParticleNormal => OnHitParticles.hereticHit;

        protected override GameObject OnHitParticleRobotic => OnHitParticles.hereticHitRobot;

        public void StaffFlash() {
            staffFlash.Play();
        }
    }
}
