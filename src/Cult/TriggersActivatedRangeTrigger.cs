/*
 * Runs the inherited trigger-list check only while some local believer is within radius of this
 * object, inclusive. For example, radius 5 allows sqrMagnitude up to 25. The radius is drawn as a
 * white gizmo.
 */
using UnityEngine;

namespace Cult
{
    public class TriggersActivatedRangeTrigger : TriggersActivatedTrigger
    {
        public float radius;
        public override void activationCheck()
        {
            var sqrRadius = radius * radius;

            var units = CGC.i.PlayersControler.localPlayer.Cult.belivers;
            if(units.Exists((x)=> 
                {
                    return ((x.transform.position - transform.position).sqrMagnitude <= sqrRadius) ? true : false;
                }))
            {
                base.activationCheck();
            }
        }
        private void OnDrawGizmosSelected()
        {
            Gizmos.color = Color.white;
            Gizmos.DrawWireSphere(transform.position, radius);
        }
    }
}
