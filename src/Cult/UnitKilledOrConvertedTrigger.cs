/*
 * Fires when every target is null, dead or, unless _cannotBeConverted is set, in the local
 * player's faction. It waits for persons to be ready and for triggerThatHasToBeInactive to be
 * unset or inactive.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class UnitKilledOrConvertedTrigger : Trigger
    {
        [Required]
        [ValidateInput("ListOMOValidation", "Required field!!!", InfoMessageType.Error)]
        public List<OnMapObject> targets;
        
        public Trigger triggerThatHasToBeInactive;

        /// <summary>
        /// When true, a living target blocks activation even after joining the local faction, so
        /// only death or a null entry counts.
        /// </summary>
        [SerializeField]
        private bool _cannotBeConverted;
        
        public override void activationCheck()
        {
            if (CGC.i.NetworkSceneLauncher.personsReady && IsTriggerInactive())
            {
                bool canBeActivated = true;
                
                // One blocking target stops the scan; null entries count as resolved, and an empty
                // list activates at once.
                foreach (OnMapObject target in targets)
                {
                    if (target != null && !target.IsDead() && (_cannotBeConverted || !target.Cult.IsLocalPlayerFaction ))
                    {
                        canBeActivated = false;
                        break;
                    }
                }
                
                if (canBeActivated) activate();
            }
        }
        private bool IsTriggerInactive()
        {
            return triggerThatHasToBeInactive == null || !triggerThatHasToBeInactive.activated;
        }
    }
}
