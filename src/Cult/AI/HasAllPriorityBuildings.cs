/*
 * Returns score when the computer player needs no further priority building and zero when one is
 * still needed, with not swapping those outcomes.
 */
using Apex.AI;
using Apex.Serialization;

namespace Cult.AI
{
    public sealed class HasAllPriorityBuildings : ContextualScorerBase
    {
        [ApexSerialization]
        public bool not;

        public override float Score(IAIContext context)
        {
            var helperContext = ((NonHumanPlayerContext)context);
            
            var computerPlayer = helperContext.ComputerPlayer;

            if (computerPlayer != null)
            {

                var neededBuildingType = computerPlayer.NeededPriorityBuilding();
                // Unknown from NeededPriorityBuilding is treated as every priority building
                // already being present.
                if (neededBuildingType == BuildingTypeDescriptor.TypesOfBuildings.Unknown)
                {
                    return not ? 0 : score;
                }
                
                return not ? score : 0;
            }
           
            // A null player yields zero whatever not is set to.
            return 0;
        }
    }
}
