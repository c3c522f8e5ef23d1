/*
 * The quest is realized once the local player's cult has unlocked the technology for actionType.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Cult
{
    public class UnlockTechnologyQuest : Quest
    {
        public ActionBase.PossibleActions actionType;

        private Cult _cultOfLocalPlayer;
        /// <summary>
        /// Cached after the first lookup that returns a non-null cult for the local player.
        /// </summary>
        private Cult CultOfLocalPlayer {
            get {
                if (_cultOfLocalPlayer == null) {
                    _cultOfLocalPlayer = CGC.i.PlayersControler.localPlayer.Cult;
                }
                return _cultOfLocalPlayer;
            }
        }
        
        public override bool IsRealized()
        {
            return CultOfLocalPlayer.IsTechnologyUnlocked(actionType);
        }
    }
}
