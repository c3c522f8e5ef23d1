/*
 * Scores a person by whether some observed unit near it belongs to the configured group and also
 * stands among enough other members of that group. On success it stores the group's centre as the
 * sermon position in the context's skills data. Score passes the computer player's observations to
 * HasValidObservation with IsGroupAround as the predicate. Each candidate is filtered by group
 * type and range, and HasOtherUnits then runs a physics sphere query sized by the sermon action's
 * scale around it. GatherSkillData is the virtual last step, so derived scorers can demand more
 * and write other positions, and every Score call overwrites the stored context and person.
 */
using Cult.AI;
using System;
using System.Linq;
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class HasGroupOfCitizensAround : ContextualScorerBase
    {
        public enum EGroupType
        {
            neutralCivilians,
            enemies,
            allies,
            nonNeutrals,
            enemiesOrLessLikelyNeutrals
        }

        [ApexSerialization]
        public bool _not = false;
        [ApexSerialization]
        [FriendlyName("Range", "Range in which enemy is considered around the pObj")]
        public float range = 30.0f;
        [ApexSerialization]
        [FriendlyName("Amount Of Units Considered As Group", "Minimal amount of units considered as group")]
        public float amountOfUnitsConsideredAsGroup = 3;
        [ApexSerialization] public EGroupType _groupType = EGroupType.neutralCivilians;
        /// <summary>
        /// Filled on first read from the area convert action's scaleOfAction; later changes to that
        /// descriptor are not picked up.
        /// </summary>
        private float? _sermonRange = null;

        private float SermonRange
        {
            get
            {
                if (_sermonRange == null)
                {
                    _sermonRange = GameFlowController.i.PrefabsManager.actionDescriptors.AreaConvertAction
                        .scaleOfAction;
                }

                return _sermonRange.Value;
            }
        }

        private GameMechanicsParameters.Layers _layers;

        private GameMechanicsParameters.Layers Layers
        {
            get { return _layers ?? (_layers = GameFlowController.i.GameMechanicsParameters.layers); }
        }

        protected PersonContext _personContext;
        private PersonObject _personObject;

        public override float Score(IAIContext context)
        {
            // Kept in a field so the predicate and helpers, which run as LINQ and callback
            // delegates, can read it without extra parameters.
            _personContext = (PersonContext) context;
            return HasProperUnitsGroupAround();
        }

        private float HasProperUnitsGroupAround()
        {
            _personObject = _personContext.personObject;

            var observations = _personContext.ComputerPlayer.Observations;
            // Lazily evaluated query that keeps observations within range and orders them with
            // non-allies first, since false sorts before true for !IsNotAlly.
            var observationsWithPriority =
                from observation in observations
                where IsInRange(observation)
                orderby !IsNotAlly(observation)
                select observation;

            // Only enemiesOrLessLikelyNeutrals takes the range-filtered, non-ally-first list; the
            // other group types pass the raw observations and rely on IsGroupAround's own range
            // check.
            var orderedObservations = _groupType == EGroupType.enemiesOrLessLikelyNeutrals
                ? observationsWithPriority.ToList()
                : observations;

            if (_personObject.HasValidObservation(orderedObservations, IsGroupAround))
            {
                return _not ? 0.0f : score;
            }

            return _not ? score : 0.0f;
        }

        /// <summary>
        /// Used only as the sort key in the ordering query above.
        /// </summary>
        private bool IsNotAlly(OnMapObjectObservation onMapObjectObservation)
        {
            return !onMapObjectObservation.OnMapObject.IsAllyTo(_personObject);
        }

        private bool IsInRange(OnMapObjectObservation observation)
        {
            var unitPosition = observation.OnMapObject.Position;
            // Squared distances avoid a square root. With range 30, a unit 29 away gives 841 < 900
            // and counts, while one exactly 30 away does not.
            var isInRange = (unitPosition - _personObject.Position).sqrMagnitude < range * range;
            return isInRange;
        }


        /// <summary>
        /// Overload for a unit already cast to PersonObject, used by IsGroupAround; it applies the
        /// same strict comparison.
        /// </summary>
        private bool IsInRange(OnMapObject observation)
        {
            var isInRange = (observation.Position - _personObject.Position).sqrMagnitude < range * range;
            return isInRange;
        }

        /// <summary>
        /// Shared by the candidate check and by the filtering of sphere hits, so the candidate and
        /// its neighbours must satisfy the same group type. Relation checks compare against the
        /// context's person, and an unlisted enum value throws.
        /// </summary>
        private bool IsFromProperGroup(PersonObject personObject)
        {
            var basePerson = _personContext.personObject;
            switch (_groupType)
            {
                case EGroupType.neutralCivilians:
                    return personObject.IsNeutralCivilian;
                case EGroupType.enemies:
                    return personObject.IsHostileTo(basePerson);
                case EGroupType.allies:
                    return personObject.IsAllyTo(basePerson);
                case EGroupType.nonNeutrals:
                    return !personObject.Cult.IsNeutral;
                // This is the allies case negated, so every person not allied to the context's
                // person counts, whether hostile or neutral.
                case EGroupType.enemiesOrLessLikelyNeutrals:
                    return !personObject.IsAllyTo(basePerson);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private bool IsGroupAround(GameObject observerObject, OnMapObjectObservation observation)
        {
            var unit = observation.OnMapObject as PersonObject;
            if (unit == null)
            {
                return false;
            }

            // The cheap group and range tests run first, so the physics query in HasOtherUnits
            // runs only when both pass.
            return IsFromProperGroup(unit) && IsInRange(unit) && HasOtherUnits(unit);
        }

        private bool HasOtherUnits(PersonObject personObject)
        {
            var position = personObject.Position;
            // Gathers PersonObject components of colliders on the persons layer within the sermon
            // range around the candidate, not around the scoring person.
            var units = from hit in Physics.OverlapSphere(position, SermonRange, Layers.persons)
                select hit.GetComponent<PersonObject>();

            var interestingUnits = units.Where(IsFromProperGroup).ToList();
            // The candidate is removed so that only its neighbours count. With
            // amountOfUnitsConsideredAsGroup 3, a candidate plus three matching neighbours passes,
            // while a candidate plus two does not.
            if (interestingUnits.Contains(personObject))
            {
                interestingUnits.Remove(personObject);
            }

            bool foundProperAmount = interestingUnits.Count >= amountOfUnitsConsideredAsGroup;
            if (foundProperAmount)
            {
                foundProperAmount = GatherSkillData(interestingUnits);
            }

            return foundProperAmount;
        }

        /// <summary>
        /// Averages the positions of the neighbours, excluding the candidate, and stores the result
        /// as the sermon position only when MovementCommander reports it walkable; the returned
        /// bool decides whether the group counts. Example: members at x 0, 2 and 4 give a centre at
        /// x 2.
        /// </summary>
        protected virtual bool GatherSkillData(System.Collections.Generic.List<PersonObject> interestingUnits)
        {
            Vector3 groupCenter = Vector3.zero;
            foreach (PersonObject person in interestingUnits)
            {
                groupCenter += person.transform.position;
            }

            groupCenter /= interestingUnits.Count;

            bool hasFoundProperPosition = MovementCommander.IsWalkable(groupCenter);
            if (hasFoundProperPosition)
            {
                _personContext.skillsData.sermonExecutionPosition = groupCenter;
            }

            return hasFoundProperPosition;
        }
    }
}
