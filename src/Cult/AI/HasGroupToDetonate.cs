/*
 * Uses the group search to pick a detonation position. Once a large enough group is found, it
 * centres on the group members that are enemies of the context's person and requires that centre
 * to be walkable. It also requires enemy threat to outweigh the rest of the group's threat by the
 * configured ratio, unless the computer player is on Easy difficulty. Only then is the centre
 * stored as martyrDetonationPosition.
 */
using System.Collections.Generic;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class HasGroupToDetonate : HasGroupOfCitizensAround
    {
        [ApexSerialization] private float _threatToForceRatioThreshold = 3.0f;

        protected override bool GatherSkillData(System.Collections.Generic.List<PersonObject> interestingUnits)
        {
            Vector3 groupCenter = Vector3.zero;
            PersonObject basePerson = _personContext.personObject;
            List<PersonObject> enemyPersons =
                interestingUnits.FindAll(unit => unit.IsEnemyTo(basePerson));
            // A group with no enemies is rejected, which also keeps the average below from
            // dividing by zero.
            if (enemyPersons.Count == 0)
            {
                return false;
            }

            foreach (PersonObject person in enemyPersons)
            {
                groupCenter += person.transform.position;
            }

            groupCenter /= enemyPersons.Count;

            bool hasFoundProperPosition = MovementCommander.IsWalkable(groupCenter);
            if (hasFoundProperPosition)
            {
                // On Easy difficulty the ratio test is still evaluated first, but its result does
                // not decide the outcome.
                hasFoundProperPosition = IsThreatToForceRatioOverThreshold(interestingUnits) ||
                                         _personContext.ComputerPlayer.AiDifficulty.difficulty ==
                                         ComputerPlayer.EDifficulty.Easy;
                if (hasFoundProperPosition)
                {
                    _personContext.skillsData.martyrDetonationPosition = groupCenter;
                }
            }

            return hasFoundProperPosition;
        }

        /// <summary>
        /// Sums CurrentThreat(true) separately for enemies of the context's person and for everyone
        /// else in the group. Example: enemy threat 9 and other threat 3 give a ratio of 3, which
        /// meets the default threshold of 3.0.
        /// </summary>
        private bool IsThreatToForceRatioOverThreshold(List<PersonObject> interestingUnits)
        {
            float enemyThreat = 0;
            float alliesThreat = 0;
            PersonObject basePerson = _personContext.personObject;

            foreach (PersonObject perverseUnit in interestingUnits)
            {
                if (perverseUnit.IsEnemyTo(basePerson))
                {
                    enemyThreat += perverseUnit.CurrentThreat(true);
                }
                else
                {
                    alliesThreat += perverseUnit.CurrentThreat(true);
                }
            }

            float threatToForceRatio = enemyThreat / alliesThreat;
            return threatToForceRatio >= _threatToForceRatioThreshold;
        }
    }
}
