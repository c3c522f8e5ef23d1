/*
 * On maps with a cutscene clip, activates once the cutscene has started and its window is no
 * longer active in the hierarchy. On maps without one, it activates as soon as the level is
 * initialized.
 */
using UnityEngine;

namespace Cult
{
    public class ObjectDeactivatedTrigger : Trigger
    {
        public override void activationCheck()
        {
            if(CGC.i.mapSettings.cutsceneClip)
            {
                if(CGC.i.uiController.cutSceneActivated && !CGC.i.uiController.cutsceneWindow.activeInHierarchy)
                {
                    activate();
                }
            }
            else
            {
                if (CGC.i.NetworkSceneLauncher.LevelInitialized)
                {
                    activate();
                }
            }
        }
        
    }
}
