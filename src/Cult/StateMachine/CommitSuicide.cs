/*
 * On entry starts the suicide animation and spawns a pooled particle at the person's position that
 * despawns on its own.
 */
using UnityEngine;
using DG.Tweening;

namespace Cult.StateMachine
{
    public class CommitSuicide : EffectState
    {
        private GameObject _particle;

        private const float FIGHTER_SUICIDE_DESPAWN_TIME = 10f;

        public override void OnStateEnter()
        {
            actingPersonObject.StartAnimation(EAnimationParameter.Suicide);
            var position = actingPersonObject.transform.position;

            // Any type except GodsWarrior gets the plain particle for 5 seconds. A GodsWarrior
            // gets the fighter particle for 10 seconds, and its ExplosionKill is set off with
            // strength cast to int, so 7.9 gives 7.
            if (actingPersonObject.PersonType != EPersonType.GodsWarrior)
            {
                GameObject particle = GameFlowController.i.PrefabsManager.Particles.CommitSuicide;
                _particle = CGC.i.poolManager.SpawnAndDespawnAfter(particle, position, 5f);
            }
            else
            {
                GameObject particle = GameFlowController.i.PrefabsManager.Particles.FighterSuicide;
                _particle = CGC.i.poolManager.SpawnAndDespawnAfter(particle, position, FIGHTER_SUICIDE_DESPAWN_TIME);
                _particle.GetComponent<ExplosionKill>().Explode((int)actingPersonObject.personStats.Strength);
            }
        }
    }
}
