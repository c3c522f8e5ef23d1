/*
 * Shows damage on the parent PersonObject's current target and plays an attack sound. The sound
 * plays only during a Fight interaction and only while the target is alive.
 */
using UnityEngine;

namespace Cult{
    public class HpVisualisation : MonoBehaviour
    {
        PersonObject pObj;
        float lastTimeVisual;

        public void Visualize()
        {
            // Looks the parent up lazily and keeps trying on later calls while none is found.
            if(pObj == null)
                pObj = GetComponentInParent<PersonObject>();
            if (pObj != null && pObj.Target != null)
            {
                pObj.Target.DamageVisualisation(pObj);
                if (pObj.person.ActiveInteraction is Fight && pObj.Target != null && !pObj.Target.IsDead())
                {
                    AudioController.AudioSfxCharacterAttack(pObj.PersonType.ToString(), pObj.Target.Position);
                }
            }
        }
    }
}
