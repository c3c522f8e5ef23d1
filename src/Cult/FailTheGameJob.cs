/*
 * Forces a game failure. It finds the scene's VictoryQuest that is not a prototype, flags it to
 * fail and finishes it for the local player, or logs an error if there is none; the job completes
 * in both cases.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Cult
{
    public class FailTheGameJob : Job
    {
        public override void activate()
        {
            List<Quest> allQuests = FindObjectsOfType<Quest>().ToList();
            // Searches every Quest component in the scene, not only the active quests, and takes
            // the first match.
            Quest magnificusQuest = allQuests.Find(x =>  x is VictoryQuest && x.thisIsPrototype == false);
            if(magnificusQuest == null)
            {
                Debug.LogError("quest null: FailTheGameJob");
            }
            else
            {
                (magnificusQuest as VictoryQuest).shouldGameBeFailed = true;
                magnificusQuest.finishQuest(CGC.i.PlayersControler.localPlayer, false, false);
            }
            base.activate();
            
        }
    }
}
