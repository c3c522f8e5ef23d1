/*
 * Runs as an Apex AI action that surveys threat around both headquarters and writes the results
 * onto the computer player. Observed fighting enemies near the own HQ raise threatingHQScore, and
 * those near the opposing HQ lower threatingEnemyHQScore; the cult's believers do the opposite.
 * Each contribution is proximity times defensive threat. The action also stores the attack threat
 * of fighting enemies, the believers' defensive force and the defensive threat of all observed
 * enemies.
 */
using System.Collections.Generic;
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class HelperParametersAnalyze : Apex.AI.ActionBase
    {
        /// <summary>
        /// Radius around each HQ within which a unit adds to the endangerment sums.
        /// </summary>
        [ApexSerialization] public float maxDistanceOfEndangermentCalculation = 200;

        /// <summary>
        /// The sum that maps to a score of 100 before clamping.
        /// </summary>
        [ApexSerialization] public float maxEndangermentSum = 200;

        public override void Execute(IAIContext context)
        {
            var helperContext = (NonHumanPlayerContext)context;
            var computerPlayer = helperContext.ComputerPlayer;
            var hqOfThisPlayer = computerPlayer.Team.Hq;
            var hqOfOppositePlayer = CGC.i.PlayersControler.GetOppositePlayer(computerPlayer).Team.Hq;
            var distance = 0f;
            var distanceOppositeHq = 0f;
            var threatSumOfFightingUnits = 0f;
            var fightingEnemyUnitObservations = computerPlayer.FightingEnemyUnitObservations;

            foreach (var fightingEnemy in fightingEnemyUnitObservations)
            {
                var item = fightingEnemy.OnMapObject;
                if (item != null)
                {
                    // Proximity is the radius minus the distance: with radius 200, an enemy 50
                    // away weighs 150, and one beyond 200 adds nothing.
                    var distanceIfCloser = maxDistanceOfEndangermentCalculation -
                                           (hqOfThisPlayer.transform.position - fightingEnemy.Position).magnitude;
                    var currentThreatAttack = item.CurrentThreat(false);
                    var currentThreatDefence = item.CurrentThreat(true);
                    // Attack threat is summed for every fighting enemy, regardless of distance.
                    threatSumOfFightingUnits += currentThreatAttack;
                    if (distanceIfCloser > 0)
                    {
                        distance += distanceIfCloser * currentThreatDefence;
                    }

                    var distanceIfCloserToOppositeHq = maxDistanceOfEndangermentCalculation -
                                                       (hqOfOppositePlayer.transform.position -
                                                        fightingEnemy.Position).magnitude;
                    if (distanceIfCloserToOppositeHq > 0)
                    {
                        // Enemies near the opposing HQ push its score down.
                        distanceOppositeHq -= distanceIfCloserToOppositeHq * currentThreatDefence;
                    }
                }
            }

            var forceSum = 0f;
            foreach (var person in computerPlayer.Cult.belivers)
            {
                if (person != null && !person.Equals(null))
                {
                    var distanceIfCloser = maxDistanceOfEndangermentCalculation -
                                           (hqOfThisPlayer.transform.position - person.transform.position).magnitude;

                    var currentForceDefence = person.CurrentThreat(true);

                    forceSum += currentForceDefence;


                    if (distanceIfCloser > 0)
                    {
                        // Believers near the own HQ offset enemy pressure there.
                        distance -= distanceIfCloser * currentForceDefence;
                    }

                    var distanceIfCloserToOppositeHq = maxDistanceOfEndangermentCalculation -
                                                       (hqOfOppositePlayer.transform.position -
                                                        person.transform.position).magnitude;
                    if (distanceIfCloserToOppositeHq > 0)
                    {
                        distanceOppositeHq += distanceIfCloserToOppositeHq * currentForceDefence;
                    }
                }
            }

            // Example: a sum of 100 with maxEndangermentSum 200 gives 50; a negative sum, where
            // defenders outweigh enemies, clamps to 0.
            computerPlayer.threatingHQScore = Mathf.Clamp(distance * 100 / maxEndangermentSum, 0, 100);
            computerPlayer.threatingEnemyHQScore =
                Mathf.Clamp(distanceOppositeHq * 100 / maxEndangermentSum, 0, 100);
            computerPlayer.SetBaseSquadThreatValue(threatSumOfFightingUnits);
            computerPlayer.AllyForceSum = forceSum;
            // This covers all enemy observations, not only fighting ones.
            computerPlayer.EnemyThreatSum = CalculateAllEnemiesThreat(computerPlayer.EnemyObservations);
        }

        private float CalculateAllEnemiesThreat(IEnumerable<OnMapObjectObservation> enemyObservations)
        {
            var threat = 0f;
            foreach (var enemyInfo in enemyObservations)
            {
                var omo = enemyInfo.PersonObject;
                // Observations whose PersonObject is null are skipped.
                if (omo != null)
                {
                    threat += omo.CurrentThreat(true);
                }
            }

            return threat;
        }
    }
}
