/*
 * Low-hp trigger with two extra gates before the base check: the local prophet must exist and be
 * alive, and every trigger in neededTriggers must already be activated.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class UnitHasLowHPTriggerActivatedProphetTrigger : UnitHasLowHPTrigger
    {
        [ValidateInput("TriggerListValidation", "Required field!!!", InfoMessageType.Error)]
        [Required]
        public List<Trigger> neededTriggers = new List<Trigger>();

        private PersonObject _prophet;
        
        /// <summary>
        /// Cached once found; while no prophet exists, the lookup repeats on each check.
        /// </summary>
        private PersonObject Prophet
        {
            get
            {
                if (_prophet == null)
                {
                    _prophet = CGC.i.PlayersControler.localPlayer.prophet;
                }
                
                return _prophet;
            }
        }
        
        public override void activationCheck()        
        {
            if (Prophet != null && !Prophet.IsDead() && AreTriggersActivated())
            {
                base.activationCheck();
            }
        }

        /// <summary>
        /// An empty list passes. Otherwise the activated entries are counted against the total, so
        /// 2 of 3 activated gives false.
        /// </summary>
        private bool AreTriggersActivated()
        {
            return neededTriggers.Count == 0 || neededTriggers.FindAll(x => x.activated).Count == neededTriggers.Count;            
        }
    }
}
