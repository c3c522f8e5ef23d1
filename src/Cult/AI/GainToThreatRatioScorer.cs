/*
 * Scores a map cell by the ratio of two of its three values: gain, threat and force. The ratio is
 * chosen by typeOfScoring. Each zeroIf flag returns 0 early when its value is 3 or less. The
 * divisor always has 1 added, so a divisor value of zero never divides by zero. The ratio is
 * scaled by factor and capped at maxScore, but no lower bound is applied.
 */
using System;
using Apex.AI;
using Apex.AI.Components;
using Apex.AI.Visualization;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class GainToThreatRatioScorer : OptionScorerBase<MapGridCell> {
        [ApexSerialization]
        public bool zeroIfGainZero;
        
        [ApexSerialization]
        public bool zeroIfThreatZero;
        
        [ApexSerialization]
        public bool zeroIfForceZero;
        
        [ApexSerialization]
        public TypeOfScoring typeOfScoring;

        [ApexSerialization(defaultValue = 1f)]
        public float factor = 1f;

        [ApexSerialization]
        public float maxScore = 100f;

        public enum TypeOfScoring {
            gainToThreat,
            gainToForce,
            threatToForce,
            threatToGain,
            forceToThreat,
            forceToGain,
            enemyUnitsGainToThreat
        }

        public override float Score(IAIContext context, MapGridCell cell) {
            // The flags are checked before the ratio is computed. For example, zeroIfThreatZero
            // with threat 2 returns 0 whatever the gain is.
            if ((zeroIfForceZero && cell.force <= 3) || (zeroIfThreatZero && cell.threat <= 3) ||
                (zeroIfGainZero && cell.gain <= 3)) {
                return 0f;
            }

            float value = 0f;
            switch (typeOfScoring) {
                case TypeOfScoring.gainToThreat:
                    // Example: gain 10 and threat 4 give 10 / 5 = 2, and with factor 1 the result
                    // is 2, well under a maxScore of 100.
                    value = cell.gain / (cell.threat + 1);
                    break;
                case TypeOfScoring.gainToForce:
                    value = cell.gain / (cell.force + 1);
                    break;
                case TypeOfScoring.threatToForce:
                    value = cell.threat / (cell.force + 1);
                    break;
                case TypeOfScoring.threatToGain:
                    value = cell.threat / (cell.gain + 1);
                    break;
                case TypeOfScoring.forceToThreat:
                    value = cell.force / (cell.threat + 1);
                    break;
                case TypeOfScoring.forceToGain:
                    value = cell.force / (cell.gain + 1);
                    break;
                case TypeOfScoring.enemyUnitsGainToThreat:
                    // This case uses enemyUnitsGain in place of gain, still divided by threat + 1.
                    value = cell.enemyUnitsGain / (cell.threat + 1);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return Mathf.Min(value * factor, maxScore);
        }
    }
}
