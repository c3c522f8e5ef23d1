/*
 * On activation, removes each listed unit from the must-survive list of every survival quest known
 * to the story controller. Null quests and null units are skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public class UnitsDoesntHaveToSurviveAnymoreJob : Job
    {
        [Sirenix.OdinInspector.Required]
        public List<OnMapObject> units;

        public UnitsDoesntHaveToSurviveAnymoreJob() { }

        public override void activate()
        {
            base.activate();
            List<SomebodyHaveToSurviveQuest> haveToSurviveQuests = CGC.i.StoryControler.haveToSurviveQuests;
            foreach (SomebodyHaveToSurviveQuest haveToSurviveQuest in haveToSurviveQuests)
            {
                if (haveToSurviveQuest != null)
                {
                    foreach (OnMapObject unit in units)
                    {
                        // Remove drops only the first occurrence, so a unit listed twice in a
                        // quest stays there once.
                        if (unit != null && haveToSurviveQuest.hasToSurvieve.Contains(unit))
                        {
                            haveToSurviveQuest.hasToSurvieve.Remove(unit);
                        }
                    }
                }
            }
        }
    }
}
