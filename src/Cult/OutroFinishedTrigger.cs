/*
 * Waits until playOutroJob is activated and the splash screen is no longer showing. It then
 * unlocks the CompleteMission9 achievement, logs MissionCompleted with that enum name and
 * activates.
 */
using RentaTro;
using UnityEngine;

namespace Cult
{
    public class OutroFinishedTrigger : Trigger
    {
        public PlayOutroJob playOutroJob;

        // Metody
        public override void activationCheck()
        {
            if (playOutroJob.activated && !GameFlowController.i.splashScreenDisplayer.IsActive)
            {
                EAchievement achievement = EAchievement.CompleteMission9;
                RentaTroManager.instance.achievements.Unlock(achievement);
                RentaTroManager.instance.analyticsManager.DoLog("MissionCompleted", achievement.ToString());
                activate();
            }
        }
    }
}
