/*
 * Berserk skill: the acting person gets the Berserk modifier for durationTime, with a sound and a
 * particle effect that lasts just as long.
 */
using UnityEngine;

namespace Cult{
    public class BerserkAction : ActionBase {
        public BerserkAction() { }
        public BerserkAction(OnMapObject actingOnMapObject, PossibleActions actionType) :
            base(actingOnMapObject, actionType) { }

        public override bool TryToExecute()
        {
            if (base.TryToExecute()) {
                _pObj = ActingOnMapObject as PersonObject;
                if (_pObj != null) {
                    AudioController.AudioSfxPenitentBerzerk(ActingOnMapObject.transform.position);
                    _pObj.StartModifier(ModifierDescriptor.EModifierType.Berserk, durationTime);
                    SpawnActionParticle();

                    UnActivateAction(false);
                    return true;
                }
            }
            
            // Reached when the base refuses or the actor is not a person; the action is
            // deactivated as cancelled.
            UnActivateAction(true);
            return false;
        }

        private void SpawnActionParticle(){
            BerserkParticles berserkParticles = GameFlowController.i.PrefabsManager.Particles.skillsParticles.berserkParticles;
            Cult actingPlayerCult = CGC.i.PlayersControler.localPlayer.Cult;

            // The player variant is used when the actor belongs to the local player's cult, and
            // the enemy variant otherwise.
            GameObject prefab = _pObj.Cult == actingPlayerCult ? berserkParticles.berserkPlayer : berserkParticles.berserkEnemy;
            float prefabLifeTime = durationTime;

            PoolManager.SpawnAndDespawnAfter(prefab, _pObj.transform, prefabLifeTime);
        }

        private PersonObject _pObj;
    }
}
