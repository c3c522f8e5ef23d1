using System.Collections;
using UnityEngine;

namespace Cult
{
    /// <summary>
    /// Attaches a pooled shield to the unit for durationTime seconds.
    /// </summary>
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
                // With no prefab the action still succeeds and ends, but no shield appears.
                if(objectToInstantiate != null)
                {
                    ActingOnMapObject.shieldOfGod = CGC.i.poolManager.Spawn(objectToInstantiate, ActingOnMapObject.transform);

                    AudioController.AudioSfxMonkShieldOfGod(ActingOnMapObject.transform.position);

                    // A failed cast to PersonObject passes null, and the despawn then fails when
                    // the timer ends.
                    ActingOnMapObject.StartCoroutine(TurnOffShield(ActingOnMapObject as PersonObject, durationTime));
                }
                UnActivateAction(false);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// A second cast before this fires overwrites shieldOfGod, so only the newest shield is
        /// despawned.
        /// </summary>
        private static IEnumerator TurnOffShield(PersonObject pObj, float time)
        {
            yield return new WaitForSeconds(time);
            CGC.i.poolManager.Despawn(pObj.shieldOfGod);
            pObj.shieldOfGod = null;
        }
    }
}
