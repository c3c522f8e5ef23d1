/*
 * Slows an AI action down according to difficulty. It returns the score while the lag timer for
 * the chosen kind is still running. Once the timer runs out it returns 0 and restarts the timer.
 */
using Apex.AI;
using Apex.Serialization;
using QuickEngine.Extensions;
using UnityEngine;

namespace Cult.AI
{
    public sealed class ShouldPerformDifficultyLag : ContextualScorerBase
    {
        
        #region Variables

        [ApexSerialization] private EDifficultyLagTimer _lagTimerType;
        #endregion

        #region Scorer

        public override float Score(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;
            var comp = computerPlayerContext.ComputerPlayer;
            var timeToWait = comp.AiDifficulty.GetLagTimer(_lagTimerType);
            float lastTimeMade;
            if (!computerPlayerContext.lagTimers.TryGetValue(_lagTimerType, out lastTimeMade))
            {
                // With no record the last time is 0, so the first check passes once game time
                // exceeds the wait.
                lastTimeMade = 0;
            }

            // Example: with a 5 second wait, a last time of 10 and a current time of 16, the gap
            // of 6 exceeds 5. The time 16 is stored and 0 is returned.
            if (CGC.time - lastTimeMade > timeToWait)
            {
                computerPlayerContext.lagTimers.AddOrUpdate(_lagTimerType, CGC.time);
                return 0;
            }

            return score;
        }

        #endregion
    }

}
