/*
 * Runs a countdown of timeToEnd seconds while the quest is activated and story time isn't paused.
 * It completes when the countdown runs out with the father alive, and fails as soon as the father
 * is gone or dead.
 */
using System;
using TMPro;
using Cult;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;

namespace Cult
{
    public class ProtectTheFatherQuest : Quest
    {
        [Required]
        public OnMapObject father;
        [Required]
        public TwoMinutesLeftTrigger toActivate;
        public float timeToEnd = 600;
        /// <summary>
        /// With the defaults, the trigger unlocks at 480 of 600 seconds, leaving 120 seconds, shown
        /// as 02:00.
        /// </summary>
        public float timeToTrigger = 480;
        /// <summary>
        /// A separate field from the base timer.
        /// </summary>
        private float _myTimer;
        private bool _activatedAlready;

        public override bool IsRealized()
        {
            return _myTimer >= timeToEnd && father != null && !father.IsDead();
        }

        public override bool isFailed(Player p)
        {
            return father == null || father.IsDead();
        }
        

        internal override void Update()
        {
            // Counts only while activated and while story time runs.
            if (alreadyActivated || isActivated())
            {
                if (!CGC.i.StoryControler.timePaused)
                {
                    _myTimer += Time.deltaTime;
                    TimeSpan t = TimeSpan.FromSeconds(timeToEnd - _myTimer);
                    string answer = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
                    myQuestPanel.timerText.text = answer;
                }
            }
            // The warning trigger may fire once the countdown reaches timeToTrigger.
            if (_myTimer >= timeToTrigger && !_activatedAlready && toActivate != null)
            {
                // The flag ensures canBeActivated is set only once.
                _activatedAlready = true;
                toActivate.canBeActivated = true;
            }
            base.Update();
        }




    }
}
