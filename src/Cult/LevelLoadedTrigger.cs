/*
 * Activates as soon as the network scene launcher reports that the game has launched.
 */
using UnityEngine;

namespace Cult
{
    public class LevelLoadedTrigger : Trigger
    {

        public override void activationCheck()
        {
            if (CGC.i.NetworkSceneLauncher.gameLaunched)
                activate();
        }

    }
}
