/*
 * Scores a building by its closeness to the context's Position as maxScore divided by the
 * distance, so with maxScore 100 a building 20 units away scores 5 and one 50 away scores 2.
 * Buildings not of buildingType score 0, and Unknown matches every type.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class ClosestBuildingOfTypeToPosition : OptionScorerBase<Building>
    {
        [ApexSerialization] public bool requireEmptySlots;
        [ApexSerialization(defaultValue = false), FriendlyName("BuildingType", "Building Type we are looking for.")] public BuildingTypeDescriptor.TypesOfBuildings buildingType = BuildingTypeDescriptor.TypesOfBuildings.Unknown;
        [ApexSerialization] public float  maxScore = 100;
        
        public override float Score(IAIContext context, Building building)
        {
            
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext) context;
            var position = nonHumanPlayerContext.Position;
            bool filter = building.BuildingType == buildingType || buildingType == BuildingTypeDescriptor.TypesOfBuildings.Unknown;
            if (filter)
            {
                // With requireEmptySlots set, a building that cannot take another resourcer scores
                // 0.
                if (!requireEmptySlots || building.CanAttachResourcer)
                {
                    return maxScore / (position - building.Position).magnitude;
                }
            }
            return 0;
        }
    }
}
