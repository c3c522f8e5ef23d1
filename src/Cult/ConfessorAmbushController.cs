/*
 * Overrides ambush activation to wait delay seconds when it is nonzero and then order the attack.
 * It then polls every half second until the unit is within 20 units of its target or the target is
 * gone. At that point the unit is forced visible and this controller's GameObject is destroyed,
 * which ends the ambush.
 */
using System.Collections;
using UnityEngine;

namespace Cult
{
    public class ConfessorAmbushController : AmbushController
    {
        protected override void OnActivated()
        {
            if (delay == 0)
            {
                SendConfessorToTarget();
            }
            else
            {
                StartCoroutine(DelayedSendConfessor());
            }
        }

        private IEnumerator DelayedSendConfessor()
        {
            yield return new WaitForSeconds(delay);
            SendConfessorToTarget();
        }

        private void SendConfessorToTarget()
        {
            MakeAttackToPositionOrder();
            StartCoroutine(ChangeBackWhenCloseToTarget());
        }

        private IEnumerator ChangeBackWhenCloseToTarget()
        {
            while (target != null && (pObj.transform.position - target.transform.position).magnitude > 20)
            {
                yield return new WaitForSeconds(0.5f);
            }

            pObj.ForceStealtherToBeVisible();
            Destroy(gameObject);
        }
    }
}
