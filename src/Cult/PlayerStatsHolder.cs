/*
 * Accumulates one player's results for a mission and writes them into the user progress through
 * CGC.i. RememberStats records the current counters and status. ClearStats records a fresh
 * in-progress entry with zero counters, but leaves this object's own fields untouched.
 */
namespace Cult
{
    public class PlayerStatsHolder
    {
        public int goldEarnedTotal;
        public int faithEarnedTotal;
        public int peopleConverted;
        public int peopleKilled;
        public int buildingsConquered;
        public GameStatus gameStatus;

        public bool showSummarizationWindow;
        public bool playerLeftMissionInProgress;
        public string lastPlayedMissionName;

        public Player player;

        public PlayerStatsHolder(Player player)
        {
            this.player = player;
        }

        public void RememberStats()
        {
            var progress = new UserProgress.MissionProgress(CGC.i.userProgress.gamesPlayed, CGC.i.mapSettings.sceneName,
                gameStatus, showSummarizationWindow,
                goldEarnedTotal, faithEarnedTotal, peopleConverted, peopleKilled, playerLeftMissionInProgress,
                lastPlayedMissionName);
            // Dogmas go into the record only when the mission was not left while still in
            // progress. They are always taken from the local player, not from the player field.
            if (!playerLeftMissionInProgress)
            {
                CGC.i.PlayersControler.localPlayer.DogmaManager.CopyDogmasToMissionProgress(progress);
            }

            CGC.i.userProgress.addMissionProgress(progress);
        }

        public void ClearStats()
        {
            // Writes fixed values: INPROGRESS status, summary window on, all four counters zero,
            // not-left, and an empty last mission name.
            var progress = new UserProgress.MissionProgress(CGC.i.userProgress.gamesPlayed,
                CGC.i.mapSettings.sceneName,
                GameStatus.INPROGRESS, true, 0, 0, 0, 0, false, string.Empty);
            CGC.i.userProgress.addMissionProgress(progress);
        }

        public enum GameStatus
        {
            WON,
            LOST,
            INPROGRESS
        }
    }
}
