/*
 * Averages a per-cell value over the map-grid cells within maxDistance of a person. It then scales
 * the average against maxExpectedScore, either directly or in reverse.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    using AI;

    public sealed class NearbyMapAnalyzeScorer : ContextualScorerBase
    {
        public enum MapScoringType
        {
            /// <summary>
            /// Uses each cell's lastSeen divided by Time.time.
            /// </summary>
            lastSeen,
            /// <summary>
            /// Uses each cell's threat value.
            /// </summary>
            Threat
        }

        [ApexSerialization]
        public float maxDistance = 100.0f;

        [ApexSerialization]
        public float maxExpectedScore;

        [ApexSerialization]
        public bool reverse;

        [ApexSerialization]
        public float scoreScale;

        [ApexSerialization]
        public MapScoringType scoringType;

        public override float Score(IAIContext context)
        {
            float score = 0.0f;
            PersonContext personContext = (PersonContext)context;
            ComputerPlayer computerPlayer = personContext.ComputerPlayer;
            var cells = computerPlayer.mapGrid.GetCellsInDistance(personContext.personObject.Position, maxDistance);
            var count = cells.Count;
            float sel = 0.0f;

            for (int i = 0; i < count; i++)
            {
                switch (scoringType)
                {
                    case MapScoringType.lastSeen:
                        sel = cells[i].lastSeen / Time.time;
                        break;
                    case MapScoringType.Threat:
                        sel = cells[i].threat;
                        break;
                }

                score += sel;
            }

            if (reverse)
            {
                // In reverse, a lower average scores higher. With an average of 10 and
                // maxExpectedScore 40, the result is (40 - 10) / 40 = 0.75 times scoreScale.
                // Averages above 40 floor at 0.
                return Mathf.Max(maxExpectedScore - score / count, 0.0f) / maxExpectedScore * scoreScale;
            }

            // The average is capped at maxExpectedScore. An average of 10 with 40 gives 0.25 times
            // scoreScale, so the result never exceeds scoreScale.
            return Mathf.Min(score / count, maxExpectedScore) / maxExpectedScore * scoreScale;
        }
    }
}
