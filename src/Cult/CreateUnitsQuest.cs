/*
 * Counts the local player's believers of one person type and completes when that count reaches the
 * needed amount. Every successful check also unlocks triggerOnFinished. The first success sets a
 * flag on the scene's UnfinishedQuestsRangeTrigger, chosen by this object's name prefix. isFailed
 * is true whenever the count is below the amount.
 */
using UnityEngine;
using Cult;
using Sirenix.OdinInspector;
using TMPro;
using Object = UnityEngine.Object;

namespace Cult
{
    public class CreateUnitsQuest : Quest
    {
        /// <summary>
        /// Inspector pair giving the person type to count and how many of it are needed.
        /// </summary>
        [System.Serializable]
        public class WhatUnitsNeeded
        {
            public EPersonType type;
            public int amount;
        }
        public WhatUnitsNeeded whatsNeeded;
        [Required]
        public UnitsCreatedTrigger triggerOnFinished;

        /// <summary>
        /// Limits the FindObjectOfType lookup and the name-based flag to the first successful
        /// check.
        /// </summary>
        bool alreadyCompleted = false;
        public override bool IsRealized()
        {
            int peopleCounter = 0;
            // Like isFailed, this loop skips null believers.
            foreach (PersonObject beliver in CGC.i.PlayersControler.localPlayer.Cult.belivers)
            {
                if (beliver != null && beliver.PersonType == whatsNeeded.type)
                {
                    peopleCounter++;
                }
            }

            // For example, amount 3 with two matching believers calls UpdateCounter(2, 3), and the
            // method returns false.
            if (myQuestPanel)
            {
                myQuestPanel.UpdateCounter(peopleCounter, whatsNeeded.amount);
            }
            if (peopleCounter >= whatsNeeded.amount)
            {
                if (!alreadyCompleted)
                {
                    alreadyCompleted = true;
                    UnfinishedQuestsRangeTrigger trigger = Object.FindObjectOfType<UnfinishedQuestsRangeTrigger>();
                    if (trigger)
                    {
                        // Objects whose name has neither prefix set no flag, but alreadyCompleted
                        // is still set.
                        if (gameObject.name.StartsWith("CreateFightersQuest Object", System.StringComparison.Ordinal))
                        {
                            trigger.fightersCreated = true;
                        }
                        else if (gameObject.name.StartsWith("CreatePenitentsQuest Object", System.StringComparison.Ordinal))
                        {
                            trigger.penitentsCreated = true;
                        }
                    }
                }

                // Runs on every successful call, not only the first.
                if (triggerOnFinished != null)
                {
                    triggerOnFinished.canBeCheckedAlready = true;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Recounts the same believers as IsRealized, so a count that drops below the amount after
        /// success makes this true.
        /// </summary>
        public override bool isFailed(Player p)
        {
            int peopleCounter = 0;
            foreach (PersonObject beliver in CGC.i.PlayersControler.localPlayer.Cult.belivers)
            {
                if (beliver != null)
                {
                    if (beliver.PersonType == whatsNeeded.type)
                    {
                        peopleCounter++;
                    }
                }
            }

            if (peopleCounter < whatsNeeded.amount)
            {
                return true;
            }
            return false;
        }

    }
}
