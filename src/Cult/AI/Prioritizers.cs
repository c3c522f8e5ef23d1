/*
 * Option scorers and target-choosing actions for the AI. ClosestTargetProximityScorer and
 * VisibleTargetsScorer rate candidate objects. The ActionWithOptions classes gather candidates
 * such as enemy observations or buildings and let GetBest pick one with their attached scorers.
 * They then order the person to target it, optionally storing its position in moveTarget.
 * SetTargetForNeededPriorityBuilding takes the first observed building of the type the computer
 * player needs. SetTargetToBuilding orders the squad to attack when the context is not a
 * PersonContext.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Apex.AI;
using Apex.Utilities;
using Apex.Serialization;

namespace Cult.AI
{
    /// <summary>
    /// Implements IOptionScorer&lt;Building&gt; alongside the OnMapObject base so one configured
    /// scorer can rate either option type; both paths share ProximityScore.
    /// </summary>
    public sealed class ClosestTargetProximityScorer : OptionScorerBase<OnMapObject>, IOptionScorer<Building>
    {
        [ApexSerialization(defaultValue = 1f)]
        public float factor = 1f;

        [ApexSerialization]
        public float maxScore = 1000f;

        public override float Score(IAIContext context, OnMapObject option)
        {
           return ProximityScore(context, option);
        }

        private float ProximityScore(IAIContext context, OnMapObject option)
        {
            var nhpContext = (NonHumanPlayerContext)context;
            // Nearer options score higher on a linear scale, floored at 0. With factor 1 and
            // maxScore 1000, an option 250 units from the context's Position scores 750 and one
            // 1200 away scores 0. The score reaches 0 at maxScore / factor units.
            float distance = (option.Position - nhpContext.Position).magnitude * factor;
            return Mathf.Max(0f, maxScore - distance);
        }

        public float Score(IAIContext context, Building option)
        {
            return ProximityScore(context, option);
        }
    }

    public sealed class SetBestAttackTargetForPerson : ActionWithOptions<OnMapObject>
    {
        public override void Execute(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            var observations = personContext.ComputerPlayer.EnemyObservations;
            // Returns early on an empty enemy list, before any candidate list is built or GetBest
            // is called.
            var invalidatedCount = observations.Count;

            if (invalidatedCount == 0)
                return;

            // The observations are unwrapped into their OnMapObjects, because the option scorers
            // rate OnMapObject.
            var enemies = new List<OnMapObject>();
            for (int i = 0; i < observations.Count; i++)
            {
                var enemy = observations[i].OnMapObject;
                enemies.Add(enemy);
            }
            var bestAttack = GetBest(context, enemies);
            personContext.moveTarget = bestAttack.transform.position;
            var personObject = personContext.personObject;
            // The order is skipped when this enemy is already the ordered target, so repeated runs
            // do not reissue it; moveTarget is refreshed either way.
            if(!personObject.IsOrderedTarget(bestAttack))
                personObject.OrderTarget(bestAttack);
        }
    }

    public sealed class SetTargetForMineClosestBuildingOfType : ActionWithOptions<Building>
    {
        [ApexSerialization(defaultValue = false)]
        public bool setMoveTarget = false;

        [ApexSerialization]
        public bool _forceOverrideResourcer = false;

        [ApexSerialization(defaultValue = false)]
        [FriendlyName("BuildingType", "Building Type we are looking for.")]
        public BuildingTypeDescriptor.TypesOfBuildings buildingType = BuildingTypeDescriptor.TypesOfBuildings.Unknown;

        public override void Execute(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            List < Building > buildings = personContext.personObject.Cult.buildings;

            // Candidates are only the person's own cult's buildings of the configured type; the
            // null check below covers GetBest returning no building.
            List < Building > allMineBuildings = buildings.FindAll((Building x) => { return x.BuildingType == buildingType; });
            var mineBuilding = GetBest(context, allMineBuildings);
            if (mineBuilding != null)
            {
                // When _forceOverrideResourcer is set, the chosen building's occupant is fired
                // before the order, but only if the building is a ResourceBuilding that cannot
                // attach a resourcer.
                if(_forceOverrideResourcer)
                    FireResourcerIfNecessary(mineBuilding);

                personContext.personObject.OrderTarget(mineBuilding);
                if (setMoveTarget)
                {
                    personContext.moveTarget = mineBuilding.transform.position;
                }
            }

        }

        private void FireResourcerIfNecessary(Building building)
        {
            // For a building that is not a ResourceBuilding, the as-cast gives null and the
            // building is left alone.
            var resourceBuilding = building as ResourceBuilding;
            if(resourceBuilding!=null && !resourceBuilding.CanAttachResourcer)
                resourceBuilding.ForceFireOccupantAndResetAiOrder();
        }
    }

    public class SetTargetForNeededPriorityBuilding : Apex.AI.ActionBase
    {
        [ApexSerialization(defaultValue = false)]
        public bool setMoveTarget = false;
        public override void Execute(IAIContext context)
        {
            var pContext = (PersonContext)context;
            PersonObject personObject = pContext.personObject;

            ComputerPlayer computerPlayer = personObject.Cult.player as ComputerPlayer;
            // Requires the cult's player to be a ComputerPlayer; with no observed building of the
            // needed type nothing is ordered.
            Building bestPriorityBuilding = ProrityBuilding(computerPlayer.NeededPriorityBuilding(), computerPlayer.Observations);
            if (bestPriorityBuilding == null)
                return;
            personObject.OrderTarget(bestPriorityBuilding);
            if (setMoveTarget)
                pContext.moveTarget = bestPriorityBuilding.transform.position;

        }

        private Building ProrityBuilding(BuildingTypeDescriptor.TypesOfBuildings buildingType, List < OnMapObjectObservation > observations)
        {
            // Find returns the first matching observation in list order, not the nearest or
            // best-scored one. Null objects are skipped before the type test.
            var observation = observations.Find((OnMapObjectObservation x) => { return x.OnMapObject !=null && x.OnMapObject is Building && (x.OnMapObject as Building).BuildingType == buildingType; });
            return observation != null ? observation.OnMapObject as Building : null;
        }
    }

    public sealed class SetTargetForPerson : ActionWithOptions<OnMapObject>
    {
        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Interaction Type", "Interaction which needs to be performed.")]
        public ActionBase.PossibleActions actionType = ActionBase.PossibleActions.StandStillAction;

        public override void Execute(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
        }
    }

    public sealed class SetTargetToBuilding : ActionWithOptions<Building>
    {
        [ApexSerialization(defaultValue = false)]
        public bool setMoveTarget = false;

        [ApexSerialization(defaultValue = false)]
        [FriendlyName("BuildingType", "Building Type we are looking for.")]
        public BuildingTypeDescriptor.TypesOfBuildings buildingType = BuildingTypeDescriptor.TypesOfBuildings.Unknown;

        public override void Execute(IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext)context;
            ComputerPlayer computerPlayer = nonHumanPlayerContext.ComputerPlayer;
            // Unlike the cast above, as gives null when the context is not a PersonContext. That
            // null selects the squad branch below.
            PersonContext personContext = context as PersonContext;
            AiSquad aiSquad = nonHumanPlayerContext.AiSquad;
            List < Building > buildings = CGC.i.PersonManager.Buildings;
            // Candidates are conquerable buildings of other cults whose type matches buildingType.
            // Unknown acts as a wildcard that matches every type.
            List < Building > filteredBuidings = buildings.FindAll((Building building) => { return (building.BuildingType == buildingType || buildingType == BuildingTypeDescriptor.TypesOfBuildings.Unknown) && building.Cult != computerPlayer.Cult && building.conquerable; });
            Building best = GetBest(context, filteredBuidings);
            if (best != null)
            {
                // With a person context, that person targets the chosen building. Otherwise the
                // context's AiSquad is ordered to attack the building's position.
                if (personContext != null && best.Cult != computerPlayer.Cult)
                {
                    PersonObject personObject = personContext.personObject;
                    personObject.OrderTarget(best);
                    if (setMoveTarget)
                    {
                        personContext.moveTarget = best.transform.position;
                    }
                }
                else if (best.Cult != computerPlayer.Cult)
                {
                    aiSquad.OrderAttackToPosition(best.transform.position);
                }

            }

        }
    }

    public sealed class VisibleTargetsScorer : OptionScorerBase<OnMapObject>
    {
        [ApexSerialization(defaultValue = 1f)]
        public float factor = 1f;

        [ApexSerialization]
        public float maxScore = 1000f;

        public override float Score(IAIContext context, OnMapObject option)
        {
            PersonContext personContext = (PersonContext)context;
            // Visibility is all or nothing. A position revealed to the context cult's player
            // scores factor * maxScore (1000 with the defaults), and anything else scores 0.
            bool isVisible = CGC.i.IsPositionRevealedByFaction(option.Position, personContext.Cult.player);
            return isVisible ? factor * maxScore : 0f;
        }
    }
}
