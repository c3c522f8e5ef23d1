/*
 * Activates once all aggressors are gone, provided at least one victim still exists.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class SomeoneSurvivedTrigger : Trigger
    {
        [Required, ValidateInput("ListOMOValidation", "Required field!!!", InfoMessageType.Error)]
        public List<OnMapObject> aggressors;

        [Required, ValidateInput("ListOMOValidation", "Required field!!!", InfoMessageType.Error)]
        public List<OnMapObject> victims;

        /// <summary>
        /// Latched: once no aggressor is left, this stays true, so aggressors added to the list
        /// later are ignored.
        /// </summary>
        private bool allAggressorsDead;

        public override void activationCheck()
        {
            if (!allAggressorsDead)
            {
                if (aggressors != null)
                {
                    // Entries count as gone when they compare equal to null, which for Unity
                    // objects includes destroyed ones. An empty list therefore counts as all dead
                    // right away.
                    if (!aggressors.Exists((x) => { return x != null; }))
                    {
                        allAggressorsDead = true;
                    }
                }
            }

            if (allAggressorsDead)
            {
                if (victims != null)
                {
                    // Victims are checked on every call after the latch, including the call on
                    // which the last aggressor disappears.
                    if (victims.Exists((x) => { return x != null; }))
                    {
                        activate();
                    }
                }
            }
        }
    }
}
