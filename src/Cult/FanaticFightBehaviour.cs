/*
 * Points the base fight behaviour's normal and robotic on-hit particles at the fighter punch
 * effects.
 */
using UnityEngine;

namespace Cult
{
    public class FanaticFightBehaviour : FightBehaviour
    {
        protected override GameObject OnHitParticleNormal => OnHitParticles.fighterPunch;

        protected override GameObject OnHitParticleRobotic => OnHitParticles.fighterPunchRobot;
    }
}
