using UnityEngine;

namespace Cult
{
    /// <summary>
    /// tohle neni handler protoze tohle by se nemelo ani uchovat v menu,
    /// ale pro prehled o ulozenych datech je dobre to mit tohle tady.
    ///
    /// Je to tak trochu kostlivec v almare, ale nezdalo se mi potrebne to nejak hnusne
    /// a slozite resit.
    /// </summary>
    public class SavedData : MonoBehaviour
    {
        /// <summary>
        /// <para>
        /// <see cref="LevelBuilding.WinLoseCriteria"/> wins the match.
        /// On Next Level button, true is used for calculating followers from
        /// completed quests. After mission load, this is reset to false.
        /// <see cref="MissionLoader"/>
        /// <see cref="FollowersFromQuestCalculator"/>
        /// </para>
        /// <para>
        /// Same as matchWasWon but it shows the window without bonus followers in missions.
        /// </para>
        /// </summary>
        public bool matchWasWon;
        /// <summary>
        /// Shows the summary window without bonus followers from quests.
        /// </summary>
        public bool showSummarizationWindow;

        /// <summary>
        /// The first instance to wake is registered. Later instances are left unregistered but are
        /// not destroyed.
        /// </summary>
        private void Awake()
        {
            if (CGC.i.savedData == null)
            {
                CGC.i.savedData = this;
            }
        }
    }
}
