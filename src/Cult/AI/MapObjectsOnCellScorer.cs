/*
 * Scores a map grid cell from the persons listed on it. Persons are filtered by allegiance to the
 * computer player's cult, with enemy, neutral and own each toggled separately, and optionally by
 * person type. What is summed is a count, gain, threat, or gain from hostile persons only. The sum
 * is multiplied by factor and capped at maxScore.
 */
using System;
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class MapObjectsOnCellScorer : OptionScorerBase<MapGridCell>
    {
        public enum ScoredValue
        {
            Count = 0,
            Gain,
            Threat,
            EnemyUnitsGain
        }

        [ApexSerialization] public ScoredValue scoredValue;
        [ApexSerialization] public bool includeNeutral;
        [ApexSerialization(defaultValue = 1f)] public float factor = 1f;
        [ApexSerialization] public float maxScore = 20.0f;

        [ApexSerialization] public EPersonType limitToPersonType = EPersonType.None;
        
        [ApexSerialization] public bool includeMy = true;
        [ApexSerialization] public bool includeEnemy = true;
        
        
        public override float Score(IAIContext context, MapGridCell cell)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext) context;
            ComputerPlayer cPlayer = nonHumanPlayerContext.ComputerPlayer;

            float score = 0;

            foreach (var mapObject in cell.mObjs)
            {
                var cult = mapObject.Cult;

                // A person passes if any enabled group holds it; enemy means another cult that is
                // not neutral, so neutral objects pass only through includeNeutral.
                if ((includeEnemy && (cult != cPlayer.Cult && !cult.IsNeutral) || (includeNeutral && cult.IsNeutral) || ( includeMy && cult == cPlayer.Cult)))
                {
                    PersonObject person = mapObject as PersonObject;
                    // Objects that are not a PersonObject are skipped, whatever scoredValue is.
                    if (person != null)
                    {
                        // EPersonType.None turns the type filter off.
                        if (limitToPersonType == EPersonType.None || limitToPersonType == person.PersonType)
                        {
                            switch (scoredValue)
                            {
                                case ScoredValue.Count:
                                    score++;
                                    break;

                                case ScoredValue.Gain:
                                    score += person.CurrentGain();
                                    break;

                                case ScoredValue.Threat:
                                    score += person.CurrentThreat(true);
                                    break;

                                case ScoredValue.EnemyUnitsGain:
                                    // Adds gain only from persons IsHostileTo reports as hostile
                                    // to the player's cult, even when the allegiance filter let
                                    // others through.
                                    if (person.IsHostileTo(cPlayer.Cult))
                                    {
                                        score += person.CurrentGain();
                                    }

                                    break;

                                default:
                                    throw new ArgumentOutOfRangeException();
                            }
                        }
                    }
                }
            }

            // For example, 7 persons counted with factor 2 give 14, under the default cap of 20,
            // while 12 persons would give 20.
            return Mathf.Min(score * factor, maxScore);
        }
    }
}
