/*
 * Returns score when the context's cult owns a building of the configured type and zero otherwise;
 * not swaps the outcomes.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public class HasBuildingOfType : ContextualScorerBase
    {
        [ApexSerialization(defaultValue = false)]
        [FriendlyName("Not", "Inverse.")]
        public bool not;

        [ApexSerialization(defaultValue = false)]
        [FriendlyName("BuildingType", "Building Type we are looking for.")]
        public BuildingTypeDescriptor.TypesOfBuildings buildingType =
            BuildingTypeDescriptor.TypesOfBuildings.Unknown;

        public override float Score(IAIContext context)
        {
            var helperContext = ((NonHumanPlayerContext)context);
          
            // Despite the variable name, this holds the Cult, which answers the building query
            // itself.
            var currentBuildings = helperContext.Cult;
            if (currentBuildings.HasBuildingOfType(buildingType))
            {
                return not ? 0 : score;
            }

            return not ? score : 0;
        }
    }
}
