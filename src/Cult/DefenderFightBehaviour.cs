/*
 * Points the base fight behaviour's normal and robotic on-hit particles at the defender hit
 * effects.
 */
using UnityEngine;

namespace Cult
{
    public class DefenderFightBehaviour : FightBehaviour
    {
        protected override GameObject OnHitParticleNormal => OnHitParticles.defenderHit;

        protected override GameObject OnHitParticleRobotic => OnHitParticles.defenderHitRobot;
    }
}
