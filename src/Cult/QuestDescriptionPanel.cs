/*
 * On-screen panel for one quest; myQuest must be set before Start. It shows the quest's translated
 * description, with an optional progress prefix. It shows a mm:ss countdown for timed quests, and
 * after a configured idle period it switches the animator's Idle flag on once. For a GainCPUQuest
 * it also fills the shared UI controller's progress bar and gain text each frame. HideAndDestroy
 * hides the panel and removes it two seconds later.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
    public class QuestDescriptionPanel : DescriptionPanel
    {
        public Text timerText;

        public GameObject timer;

        public Quest myQuest;

        public Text gainTotal;

        public Image backgroundImg;

        public Image progressImg;
        float createTimeStamp;

        private string _prefix = string.Empty;

        /// <summary>
        /// Translated again on every read, so a change of language or of _prefix shows the next
        /// time the text is built.
        /// </summary>
        protected override string Description
        {
            get
            {
                string description = GameFlowController.i.translationTool.GetText(myQuest.PanelDescription);
                return string.Format("{0}{1}", _prefix, description);
            }
        }

        bool _isIdle;
        GameMechanicsParameters.TimePeriods _timePeriods;

        /// <summary>
        /// Fetched from GameFlowController on first use and cached for later reads.
        /// </summary>
        GameMechanicsParameters.TimePeriods TimePeriods
        {
            get
            {
                if (_timePeriods == null)
                {
                    _timePeriods = GameFlowController.i.GameMechanicsParameters.timePeriods;
                }

                return _timePeriods;
            }
        }

        int _idleAnimation;

        void Awake()
        {
            // Hashed once, so the per-frame idle check does not hash the parameter name again.
            _idleAnimation = Animator.StringToHash("Idle");
        }

        protected void Start()
        {
            createTimeStamp = CGC.time;

            questTypeIcon.sprite = myQuest.icon;

            if (myQuest.onTime)
            {
                timer.SetActive(true);
            }

            if (myQuest.attachCounter)
            {
                // Starts a counter prefix, which UpdateCounter later replaces with live numbers.
                _prefix = "[0/5] ";
            }

            SetWriterText();
        }

        void Update()
        {
            if (myQuest != null)
            {
                // _isIdle makes this fire only once, the first frame after idleQuestPanel seconds
                // have passed since Start.
                if (!_isIdle && CGC.time - createTimeStamp > TimePeriods.idleQuestPanel)
                {
                    _isIdle = true;
                    animator.SetBool(_idleAnimation, true);
                }

                if (myQuest.onTime)
                {
                    // Remaining seconds are shown from the TimeSpan's Minutes and Seconds parts.
                    // Example: 125.4 s gives "02:05". Minutes only runs 0–59, so hours are not
                    // shown.
                    var t = System.TimeSpan.FromSeconds(myQuest.timeAmount - myQuest.timer);
                    string answer = string.Format("{0:00}:{1:00}",
                        t.Minutes,
                        t.Seconds
                    );
                    timerText.text = answer;
                }

                if (myQuest is GainCPUQuest)
                {
                    // Writes to the UI controller's progress image and gain text, not to this
                    // panel's own progressImg and gainTotal fields.
                    CGC.i.uiController.progressImg.fillAmount = (myQuest as GainCPUQuest).gainedAlready /
                                                                (myQuest as GainCPUQuest).amountNeeded;

                    var howMuchMore = 0f;

                    // Sums the per-building CPU gain of the local player's cult. The total is
                    // shown in cyan rich text, for example "40/100 (+<color=cyan>6</color>)".
                    foreach (var building in CGC.i.PlayersControler.localPlayer.Cult.buildings)
                    {
                        howMuchMore += building.myCPUGain;
                    }

                    CGC.i.uiController.gainTotal.text = (myQuest as GainCPUQuest).gainedAlready + "/" +
                                                        (myQuest as GainCPUQuest).amountNeeded + " (+<color=cyan>" +
                                                        howMuchMore + "</color>)";
                }
            }
        }

        /// <summary>
        /// Sets the prefix to "[amount/needed] ", for example 2 and 5 give "[2/5] ", and redraws
        /// the text.
        /// </summary>
        internal void UpdateCounter(int amount, int needed)
        {
            _prefix = $"[{amount}/{needed}] ";
            SetWriterText();
        }

        internal void HideAndDestroy()
        {
            HideMe();

            Destroy(gameObject, 2.0f);
        }
    }
}
