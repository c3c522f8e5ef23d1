/*
 * Fires depending on where the local player's prophet stands relative to the single activated
 * trigger in a list of range triggers. With prophetShouldBeInRange set it fires when the prophet
 * is inside that trigger's radius; otherwise it fires when the prophet is outside it. Once exactly
 * one trigger is active, this trigger marks itself activated whatever the outcome.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class FirstFightProphetPlaceTrigger : Trigger
    {
        [Required, ValidateInput("RangeTriggerListValidation", "Required field!!!", InfoMessageType.Error)]
        public List<RangeTrigger> neededOneOfTriggers;

        public bool prophetShouldBeInRange;
        public float range;

        // Metody
        public override void activationCheck()
        {
            if (neededOneOfTriggers == null) return;

            if (!neededOneOfTriggers.Exists((x) => { return x.activated; })) return;
            // Zero active entries and two or more both return early. For example, two activated
            // triggers give a Count of 2, so nothing changes.
            if (neededOneOfTriggers.FindAll((x) => { return x.activated; }).Count != 1) return;

            Vector3 point = neededOneOfTriggers.Find((x) => { return x.activated; }).transform.position;
            // A missing prophet counts as out of range, so with prophetShouldBeInRange false it
            // still fires.
            bool prophetInRange = CGC.i.PlayersControler.localPlayer.prophet != null && ((CGC.i.PlayersControler.localPlayer.prophet.transform.position - point).magnitude <= range);

            if (prophetShouldBeInRange && prophetInRange) activate();
            else if (!prophetShouldBeInRange && !prophetInRange) activate();

            activated = true;
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.color = prophetShouldBeInRange ? Color.cyan : Color.red;

            foreach (var range in neededOneOfTriggers)
            {
                if (range != null) Gizmos.DrawWireSphere(range.transform.position, this.range);
            }
        }
    }
}
