/*
 * A skill that spawns a pooled shield as a child of the acting object and despawns it after
 * durationTime. Each cast starts its own timed coroutine on the actor. A newer cast's shield
 * therefore survives an older timer.
 */
using System.Collections;
using UnityEngine;

namespace Cult
{
    public class ShieldOfGodAction : SkillAction
    {
        public ShieldOfGodAction()
        {}
        
        public ShieldOfGodAction(OnMapObject actingOnMapObject, PossibleActions actionType) 
            : base(actingOnMapObject, actionType)
        {
            ActingOnMapObject = actingOnMapObject;
        }
        
        public override bool TryToExecute()
        {
            if(base.TryToExecute())
            {
                // Without a prefab, the action still counts as executed and closes, but no shield
                // appears.
                if(objectToInstantiate != null)
                {
                    // Spawned under the actor's transform so the shield follows it.
                    ActingOnMapObject.shieldOfGod = CGC.i.poolManager.Spawn(objectToInstantiate, ActingOnMapObject.transform);

                    AudioController.AudioSfxMonkShieldOfGod(ActingOnMapObject.transform.position);

                    // The coroutine runs on the acting object, so the timer continues after the
                    // action is unactivated. It receives the actor cast to PersonObject.
                    ActingOnMapObject.StartCoroutine(TurnOffShield(ActingOnMapObject as PersonObject, durationTime));
                }
                UnActivateAction(false);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Each call despawns the shield that was current when it started; shieldOfGod is cleared
        /// only if no newer shield has replaced it.
        /// </summary>
        private static IEnumerator TurnOffShield(PersonObject pObj, float time)
        {
            var shield = pObj.shieldOfGod;
            yield return new WaitForSeconds(time);
            CGC.i.poolManager.Despawn(shield);
            if(pObj.shieldOfGod == shield)
                pObj.shieldOfGod = null;
        }
    }
}
