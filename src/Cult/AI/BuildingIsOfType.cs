/*
 * Scores a building by an exact match of its BuildingType against typeOfBuilding: score on a match
 * and 0 otherwise, with the two swapped when not is set.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public sealed class BuildingIsOfType : OptionScorerBase<Building>
    {
        [ApexSerialization] public BuildingTypeDescriptor.TypesOfBuildings typeOfBuilding;
        [ApexSerialization(defaultValue = false), FriendlyName("Not", "Set to true to inverse the logic of this scorer, e.g. instead of scoring when true, it scores when false.")] 
        public bool not;
        [ApexSerialization] public float score = 10;
        
        public override float Score(IAIContext context, Building building)
        {
            if (building.BuildingType == typeOfBuilding)
            {
                return not ? 0 : score;
            }
            return not ? score : 0;
        }
    }
}
