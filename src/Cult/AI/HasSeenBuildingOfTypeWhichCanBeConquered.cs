/*
 * Checks every building known to the person manager, not only the AI's observations, for one of
 * the given type that the AI's cult can conquer. It returns the score on a match, and not inverts
 * the result.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class HasSeenBuildingOfTypeWhichCanBeConquered : ContextualScorerBase
    {
        [ApexSerialization] public bool not;
        [ApexSerialization] public BuildingTypeDescriptor.TypesOfBuildings buildingType = BuildingTypeDescriptor.TypesOfBuildings.Unknown;

        public override float Score(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;
            var comp = computerPlayerContext.Cult;
            //Cooperation fix - every player should see even to neutral objects
            foreach (var building in CGC.i.PersonManager.Buildings)
            {
                if (building.IsOfTypeAndConquerable(buildingType, comp))
                {
                    // Stops at the first conquerable match.
                    return not ? 0f : score;
                }
            }
            return not ? score : 0f;
        }
    }
}
