/*
 * Scores a non-human player by whether its cult owns a resource building of buildingType that can
 * still take a resourcer. It returns score at the first one found and 0 otherwise, reversed by
 * not.
 */
using Apex.AI;
using Apex.Serialization;
namespace Cult.AI
{
    public class HaveUnocupiedBuildingOfType : ContextualScorerBase
    {
        [ApexSerialization] public BuildingTypeDescriptor.TypesOfBuildings buildingType;
        [ApexSerialization(defaultValue = false), FriendlyName("Not", "Inverse.")] 
        public bool not;

        public override float Score(IAIContext context)
        {
            NonHumanPlayerContext nonHumanPlayerContext = (NonHumanPlayerContext) context;

            var blds = nonHumanPlayerContext.ComputerPlayer.Cult.buildings;

            for (int i = 0; i < blds.Count ; i++)
            {
                var bld = blds[i];
                // Buildings that are not a ResourceBuilding are skipped, so other kinds of
                // building never count even when their type matches.
                if (bld is ResourceBuilding)
                {
                    ResourceBuilding resourceBuilding = (ResourceBuilding) bld;
                    if (resourceBuilding != null && resourceBuilding.CanAttachResourcer &&
                        resourceBuilding.BuildingType == buildingType)
                    {
                        
                        return not ? 0 : score;
                        
                    }
                }

            }

            return not ? score : 0;
        }
    }
}
