/*
 * While fightersCreated or penitentsCreated is still false, activates when any local believer
 * comes closer than activationRange, stopping at the first match. Neither flag is set here. The
 * range is drawn as a red gizmo.
 */
using UnityEngine;

namespace Cult
{
    public class UnfinishedQuestsRangeTrigger : Trigger
    {
        public bool fightersCreated;
        public bool penitentsCreated;
        public float activationRange = 20f;

        public override void activationCheck()
        {
            // Squared range keeps the per-unit test cheap. For example, a range of 20 compares
            // against 400.
            var sqrActivationRange = activationRange * activationRange;
            if (!fightersCreated || !penitentsCreated)
            {
                foreach (var unit in CGC.i.PlayersControler.localPlayer.Cult.belivers)
                {
                    if (unit != null && (unit.transform.position - transform.position).sqrMagnitude < sqrActivationRange)
                    {
                        activate();
                        return;
                    }
                }
            }
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = new Color(1, 0, 0, 1f);
            Gizmos.DrawWireSphere(transform.position, activationRange);
        }
    }
}
