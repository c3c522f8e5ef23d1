/*
 * Rates the map grid cell under the context's NearestPositionOnNavmesh by one of seven ratios
 * built from the cell's gain, threat, force or enemy unit gain. The ratio is capped at maxScore
 * and multiplied by factor. When useTreshold is on, the result drops to zero unless it exceeds
 * treshold. A missing grid or cell returns zero early, and so does a low value guarded by a zeroIf
 * flag.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public sealed class CurentCellScore : ContextualScorerBase
    {
        [ApexSerialization] public bool zeroIfGainZero = false;
        [ApexSerialization] public bool zeroIfThreatZero = false;
        [ApexSerialization] public bool zeroIfForceZero = false;

        [ApexSerialization]
        public GainToThreatRatioScorer.TypeOfScoring typeOfScoring = GainToThreatRatioScorer.TypeOfScoring.gainToForce;

        [ApexSerialization(defaultValue = 1.0f)] public float factor = 1.0f;
        [ApexSerialization] public float maxScore = 100;

        [ApexSerialization] public bool useTreshold = true;
        [ApexSerialization] public float treshold = 40f;

        public override float Score(IAIContext context)
        {
            var helperContext = ((NonHumanPlayerContext)context);
            var comp = helperContext.ComputerPlayer;
            var worldPos = helperContext.NearestPositionOnNavmesh;

            //cheating, because scorer point is jus an example
            var grid = comp.mapGrid;
            if (grid == null)
            {
                return 0f;
            }


            // The lookup returns null when the position falls outside the grid or the grid has
            // nonzero spacing.
            var mapGridCell = grid.GetMapGridCellFromPosition(worldPos, helperContext.Transform);
            if (mapGridCell == null)
            {
                return 0f;
            }

            float result = 0;

            // Each zeroIf check returns zero when its value is 3 or less, not only when it is
            // exactly zero.
            if (zeroIfForceZero == true && mapGridCell.force <= 3)
            {
                return 0;
            }

            if (zeroIfThreatZero && mapGridCell.threat <= 3)
            {
                return 0;
            }

            if (zeroIfGainZero && mapGridCell.gain <= 3)
            {
                return 0;
            }

            // An enum value with no case here leaves result at zero.
            switch (typeOfScoring)
            {
                case GainToThreatRatioScorer.TypeOfScoring.gainToForce:
                    // Adding 1 to the divisor keeps it nonzero; gain 50 and force 4 give 50 / 5 =
                    // 10.
                    result = mapGridCell.gain / (mapGridCell.force + 1);
                    result = UnityEngine.Mathf.Min(maxScore, result);
                    break;
                case GainToThreatRatioScorer.TypeOfScoring.gainToThreat:
                    result = mapGridCell.gain / (mapGridCell.threat + 1);
                    result = UnityEngine.Mathf.Min(maxScore, result);
                    break;

                case GainToThreatRatioScorer.TypeOfScoring.threatToForce:
                    result = mapGridCell.threat / (mapGridCell.force + 1);
                    result = UnityEngine.Mathf.Min(maxScore, result);
                    break;

                case GainToThreatRatioScorer.TypeOfScoring.threatToGain:
                    result = mapGridCell.threat / (mapGridCell.gain + 1);
                    result = UnityEngine.Mathf.Min(maxScore, result);
                    break;

                case GainToThreatRatioScorer.TypeOfScoring.forceToGain:
                    result = mapGridCell.force / (mapGridCell.gain + 1);
                    result = UnityEngine.Mathf.Min(maxScore, result);
                    break;

                case GainToThreatRatioScorer.TypeOfScoring.forceToThreat:
                    result = mapGridCell.force / (mapGridCell.threat + 1);
                    result = UnityEngine.Mathf.Min(maxScore, result);
                    break;
                case GainToThreatRatioScorer.TypeOfScoring.enemyUnitsGainToThreat:
                    result = mapGridCell.enemyUnitsGain / (mapGridCell.threat + 1);
                    result = UnityEngine.Mathf.Min(maxScore, result);
                    break;
            }

            // Factor is applied after the maxScore cap, so a factor above 1 can push the result
            // past maxScore.
            result *= factor;

            // The comparison is strict: with treshold 40, a result of exactly 40 returns zero.
            return !useTreshold || ((result > treshold)) ? result : 0f;
        }
    }
}
