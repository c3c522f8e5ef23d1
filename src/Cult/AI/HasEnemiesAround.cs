/*
 * Scores whether any living enemy HQ or person lies closer than range to a reference object, using
 * the computer player's fighting-enemy observations. It serves two callers. The contextual Score
 * checks around the context's person, and the option Score checks around a candidate Building.
 * Both go through HasAnyEnemyAround, which hands IsEnemyAround to HasValidObservation as the
 * predicate. not inverts the result.
 */
using UnityEngine;
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    ///<summary>
    /// Scores if a unit has any enemy around within range.
    ///</summary>
    public class HasEnemiesAround : ContextualScorerBase, IOptionScorer<Building>
    {
        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
        public bool not = false;

        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Range", "Range in which enemy is considered around the pObj")]
        public float range = 30f;

        public override float Score(IAIContext context)
        {
            // The PersonContext is passed where a NonHumanPlayerContext parameter is expected, so
            // it must convert to that type.
            PersonContext personContext = (PersonContext)context;
            PersonObject pObject = personContext.personObject;

            return HasAnyEnemyAround(personContext, pObject);
        }

        public float Score(IAIContext context, Building option)
        {
            NonHumanPlayerContext nhpContext = (NonHumanPlayerContext)context;
            return HasAnyEnemyAround(nhpContext, option);
        }

        private float HasAnyEnemyAround(NonHumanPlayerContext context, OnMapObject aroundObject)
        {
            var observations = context.ComputerPlayer.FightingEnemyUnitObservations;
            if (aroundObject.HasValidObservation(observations, IsEnemyAround))
                return not ? 0f : score;
            return not ? score : 0f;
        }

        private bool IsEnemyAround(GameObject observerObject, OnMapObjectObservation observation)
        {
            // Distance is compared squared against range * range. With range 30, squared distances
            // below 900 pass, so an enemy exactly 30 units away does not count. Objects that are
            // neither HQ nor PersonObject are ignored.
            if (!observation.OnMapObject.IsDead()
                && (observerObject.transform.position - observation.Position).sqrMagnitude < range * range
                && (observation.OnMapObject is HQ || observation.OnMapObject is PersonObject))
                    return true;
            return false;
        }
    }
}
