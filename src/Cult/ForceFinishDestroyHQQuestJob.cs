/*
 * On the first activate call only, finishes the active DestroyBuildingQuest whose name contains
 * DestroySanctuary for the local player and completes the job.
 */
using UnityEngine;

namespace Cult
{
    public class ForceFinishDestroyHQQuestJob : Job
    {
        private bool _activatingFirstTime = true;
        public override void activate()
        {
            if (_activatingFirstTime)
            {
                // The flag is cleared before the lookup, so every later call does nothing.
                _activatingFirstTime = false;
                Quest sanctuaryQuest = CGC.i.StoryControler.activeQuests.Find(quest => quest is DestroyBuildingQuest && quest.name.Contains("DestroySanctuary"));
                sanctuaryQuest.finishQuest(CGC.i.PlayersControler.localPlayer, false, true);
                base.activate();
            }
            
        }
    }
}
