/*
 * Runs only for a fresh start, not a save load, and only once the networked level reports
 * initialized. It then optionally shows the HUD, logs a MissionStarted analytics event with the
 * scene name and activates.
 */
using UnityEngine;

namespace Cult
{
    public class GameStartedTrigger : Trigger
    {
        public bool activateUI = false;

        public override void activationCheck()
        {
            if (!CGC.i.NetworkSceneLauncher.LevelInitialized || GameFlowController.i.LoadedFromSaveFile)
                return;

            if (activateUI) CGC.i.uiParent.ShowHUD();

            RentaTro.RentaTroManager.instance.analyticsManager.DoLog("MissionStarted", CGC.i.mapSettings.sceneName);
            activate();
        }
    }
}
