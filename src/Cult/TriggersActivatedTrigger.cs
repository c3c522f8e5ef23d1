/*
 * Combines other triggers: it fires when all neededTriggers are activated and none of
 * triggersThatShouldntBeActivated is. In one-shot mode it calls activate(). If a forbidden trigger
 * is already activated, it instead sets activated without calling activate(). In continuous mode
 * it calls activateNext() on every passing check and records no state.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class TriggersActivatedTrigger : Trigger
    {
        [Required, ValidateInput("TriggerListValidation", "Required field!!!", InfoMessageType.Error)]
        public List<Trigger> neededTriggers = new List<Trigger>();
        [Required, ValidateInput("TriggerListValidation", "Required field!!!", InfoMessageType.Error)]
        public List<Trigger> triggersThatShouldntBeActivated = new List<Trigger>();
        public bool continuousTrigger;
        bool checkedAlready;

        // Metody
        public override void activationCheck()
        {
            if (!continuousTrigger)
            {
                // An empty needed list passes at once; otherwise every entry must be activated.
                // For example, 2 of 3 activated gives a Count of 2 against 3, so it keeps waiting.
                if (neededTriggers.Count == 0 || neededTriggers.FindAll((x) => { return x.activated; }).Count == neededTriggers.Count)
                {
                    if (triggersThatShouldntBeActivated.Count > 0)
                    {
                        if (!triggersThatShouldntBeActivated.Exists((x) => { return x.activated; }))
                        {
                            activate();
                        }
                        else
                        {
                            activated = true;
                        }
                    }
                    else
                    {
                        activate();
                    }
                }
            }
            else
            {
                if (neededTriggers.Count == 0 || neededTriggers.FindAll((x) => { return x.activated; }).Count == neededTriggers.Count)
                {
                    if (triggersThatShouldntBeActivated.Count > 0)
                    {
                        if (!triggersThatShouldntBeActivated.Exists((x) => { return x.activated; }))
                        {
                            activateNext();
                        }
                    }
                    else
                    {
                        activateNext();
                    }
                }
            }
        }
    }
}
