/*
 * Expresses the force of the computer player's ready squads as a percentage of the opposing side's
 * allied combat force. It returns score when that percentage exceeds the difficulty's
 * AttackHqPercent; _not inverts the test.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class HasCultAdvantage : ContextualScorerBase
    {
        [ApexSerialization]
        private bool _not;

        public override float Score(IAIContext context)
        {
            var helperContext = ((NonHumanPlayerContext) context);
            var computerPlayer = helperContext.ComputerPlayer;
            var myForce = computerPlayer.ReadySquadsForceSum;
            var enemyForce = computerPlayer.OppositePlayer.AllyCombatUnitsForceSum;
            var treshold = computerPlayer.AiDifficulty.AttackHqPercent;
            // Enemy force below 1 is raised to 1, which avoids division by zero and huge ratios.
            if (enemyForce < 1f)
            {
                enemyForce = 1f;
            }

            // Example: my force 30 and enemy force 20 give 150, which passes an AttackHqPercent of
            // 120.
            var ratio = (myForce / enemyForce) * 100;

            var didAchievedTreshhold = ratio > treshold;

            if (_not)
            {
                didAchievedTreshhold = !didAchievedTreshhold;
            }
            return didAchievedTreshhold ? score : 0f;
        }
    }
}
