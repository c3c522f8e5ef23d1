/*
 * Active state that, for a neutral target, plays the earning animation and spawns a cash particle.
 * The particle appears only when the prefab exists and the person's position is revealed. Exiting
 * despawns the particle if one was spawned.
 */
using UnityEngine;

namespace Cult.StateMachine
{
    [System.Obsolete]
    public class HackingStateActive:ActiveState
    {
        private GameObject _earningParticle;

        public HackingStateActive():base(){}

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            if (actingPersonObject.IsNeutralTo(actingPersonObject.Target))
            {
                actingPersonObject.ForceImmediateAnimation(EAnimationParameter.EarningMoney);
                // The particle is skipped when the prefab is missing or the position is hidden by
                // fog of war; the animation still plays.
                if (PrefabsManager.Particles.EarningCash != null &&
                    FogOfWar.IsPositionRevealedByFaction(Person.transform.position, FogOfWar.RevealFactionInt) == true)
                {
                    _earningParticle = CGC.i.poolManager.Spawn(PrefabsManager.Particles.EarningCash, actingPersonObject.transform.position, Quaternion.identity);
                }
            }
        }

        public override void OnStateExit()
        {
            base.OnStateExit();
            // Relies on Unity object truthiness, so a destroyed or never-spawned particle is
            // skipped.
            if (_earningParticle)
            {
                CGC.i.poolManager.Despawn(_earningParticle);
            }
        }
    }
}
