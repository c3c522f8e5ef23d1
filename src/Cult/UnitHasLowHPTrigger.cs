/*
 * Activates when the target's hp falls below activateWhenHPBelow, checked only after the scene
 * launcher reports persons ready.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class UnitHasLowHPTrigger : Trigger
    {
        [Required]
        public OnMapObject targets;

        /// <summary>
        /// Strict comparison: at the default 50, hp 50 does not activate but hp 49 does.
        /// </summary>
        public int activateWhenHPBelow = 50;

        private NetworkSceneLauncher _networkSceneLauncher;
        
        /// <summary>
        /// Cached on first success; while CGC has no launcher, the lookup repeats on each access.
        /// </summary>
        private NetworkSceneLauncher NetworkSceneLauncher
        {
            get
            {
                if (_networkSceneLauncher == null)
                {
                    _networkSceneLauncher = CGC.i.NetworkSceneLauncher;
                }
                
                return _networkSceneLauncher;
            }
        }
        public override void activationCheck()
        {
            if (NetworkSceneLauncher != null && NetworkSceneLauncher.personsReady && targets != null && targets.Hp < activateWhenHPBelow)
            {
                activate();
            }
        }
    }
}
