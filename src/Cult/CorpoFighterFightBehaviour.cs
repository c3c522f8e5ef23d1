/*
 * Points the base fight behaviour's normal and robotic on-hit particles at the police guard hit
 * effects.
 */
using UnityEngine;

namespace Cult
{
    public class CorpoFighterFightBehaviour : FightBehaviour
    {
        protected override GameObject OnHitParticleNormal => OnHitParticles.policeGuardHit;

        protected override GameObject OnHitParticleRobotic => OnHitParticles.policeGuardHitRobot;
    }
}
