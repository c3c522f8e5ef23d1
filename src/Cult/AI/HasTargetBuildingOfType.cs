/*
 * Scores whether the person's current Target is a Building whose BuildingType equals the
 * configured buildingType; not inverts the result.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    ///<summary>
    /// Scores if a person has a building of the given type as a target.
    ///</summary>
    public sealed class HasTargetBuildingOfType : ContextualScorerBase
    {
        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")]
        public bool not = false;

        [ApexSerialization(defaultValue = false)]
        [FriendlyName("BuildingType", "Building Type we are looking for.")]
        public BuildingTypeDescriptor.TypesOfBuildings buildingType = BuildingTypeDescriptor.TypesOfBuildings.Unknown;

        public override float Score(IAIContext context)
        {
            PersonContext personContext = (PersonContext)context;
            // A target that is not a Building scores as no match. With buildingType left at
            // Unknown, only buildings whose type is itself Unknown match. The as-cast cannot give
            // null here because the is test before it already passed.
            if (personContext.personObject.Target != null
                && personContext.personObject.Target is Building
                && (personContext.personObject.Target as Building).BuildingType == buildingType)
            {
                return not ? 0f : score;
            }
            return not ? score : 0f;
        }
    }
}
