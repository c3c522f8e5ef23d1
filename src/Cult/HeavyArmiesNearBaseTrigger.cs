/*
 * Activates when any unit in army is closer than radius to targetPoint, and draws that radius as a
 * yellow editor gizmo.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class HeavyArmiesNearBaseTrigger : Trigger
    {
        [Required, ValidateInput("ListOMOValidation", "Required field!!!", InfoMessageType.Error)]
        public List<OnMapObject> army;

        [Required]
        public GameObject targetPoint;

        public float radius = 25f;

        public override void activationCheck()
        {
            // The comparison is strict, so with radius 25 a unit exactly 25 away does not trigger.
            // An empty army list never activates.
            if (army != null && targetPoint != null && army.Exists((x) => { return (x.transform.position - targetPoint.transform.position).magnitude < radius; }))
            {
                activate();
            }
        }

        private void OnDrawGizmosSelected()
        {
            if (targetPoint != null)
            {
                Gizmos.color = Color.yellow;
                Gizmos.DrawWireSphere(targetPoint.transform.position, radius);
            }
        }
    }
}
