/*
 * Ends the story. It finishes every active quest except VictoryQuests for the local player, then
 * marks the VictoryQuest that has a flowOfThisJob as ready to finish the game, or logs an error if
 * there is none; the job completes either way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cult
{
    public class FinishTheGameJob : Job
    {
        public override void activate()
        {
            List<Quest> allActiveQuests = CGC.i.StoryControler.activeQuests;
            // Going from the end keeps the remaining indices valid if finishing a quest takes it
            // out of activeQuests.
            for (int i = allActiveQuests.Count - 1; i >= 0; i--)
            {
                Quest quest = allActiveQuests[i];
                if ((quest is VictoryQuest) == false)
                {
                    quest.finishQuest(CGC.i.PlayersControler.localPlayer, true, true);
                }
            }
            Quest magnificusQuest = allActiveQuests.Find(x => x is VictoryQuest && x.flowOfThisJob != null);
            if (magnificusQuest == null)
            {
                Debug.LogError("quest null: FinishTheGameJob");
            }
            else
            {
                (magnificusQuest as VictoryQuest).canGameBeFinishedNow = true;
            }
            base.activate();

        }
    }
}
