/*
 * Completes while any local believer whose identity isn't hidden stands within range of the target
 * point. The editor gizmo draws that range as a red sphere.
 */
using System.Collections.Generic;
using System.Linq;
using Cult;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class IsAllyInRangeQuest : Quest
    {
        [Required]
        public GameObject targetPointObject;

        public float range = 25;

        public override bool IsRealized()
        {
            return IsAllyInRange();
        }
        
        private bool IsAllyInRange()
        {
            List<PersonObject> believers = CGC.i.PlayersControler.localPlayer.Cult.belivers;
            // Uses squared distances. With range 25, a believer counts when its squared distance
            // is below 625.
            return believers.Any(believer =>
                !believer.HasHiddenIdentity &&
                (believer.transform.position - targetPointObject.transform.position).sqrMagnitude < range * range);
        }
        
        private void OnDrawGizmosSelected()
        {
            if (targetPointObject != null)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawWireSphere(targetPointObject.transform.position, range);   
            }
        }
    }
}
