/*
 * Fires once obj's hp differs from the value recorded after the game launches. Start polls every
 * half second until launch, then snapshots hp. activationCheck stays inert until then, and any
 * change, up or down, activates the trigger.
 */
using System;
using System.Collections;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class UnitAttackedTrigger : Trigger
    {
        [Required]
        public OnMapObject obj;
        private float startingHpLevel;
        private bool _initialized;

        internal IEnumerator Start()
        {
            while (!CGC.i.NetworkSceneLauncher.gameLaunched)
            {
                yield return new WaitForSeconds(0.5f);
            }
            
            if (obj != null)
            {
                startingHpLevel = obj.Hp;
                _initialized = true;
            }
        }

        public override void activationCheck()
        {
            if (_initialized && obj != null && Math.Abs(obj.Hp - startingHpLevel) > float.Epsilon)
            {
                activate();
            }
        }
    }
}
