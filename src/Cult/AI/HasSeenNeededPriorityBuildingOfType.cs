/*
 * Asks the AI which building type it needs most, then scores whether it has already observed a
 * building of that type. The not flag inverts the answer.
 */
using System.Linq;
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class HasSeenNeededPriorityBuildingOfType : ContextualScorerBase
    {
        #region Variables

        [ApexSerialization] public bool not;

        #endregion

        #region Scorer

        public override float Score(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;
            var comp = computerPlayerContext.ComputerPlayer;
            if (comp != null)
            {
                var buildingType = comp.NeededPriorityBuilding();
                // Unknown means nothing is needed. This path returns 0 regardless of not, just
                // like a missing computer player does.
                if (buildingType != BuildingTypeDescriptor.TypesOfBuildings.Unknown)
                {
                    var has = HasSeenBuildingOfType(buildingType, comp.Observations);
                    if (has)
                    {
                        return not ? 0f : score;
                    }

                    return not ? score : 0f;
                }
            }

            return 0;
        }

        #endregion
        #region Helpers

        private bool HasSeenBuildingOfType(BuildingTypeDescriptor.TypesOfBuildings buildingType,
            System.Collections.Generic.List<OnMapObjectObservation> observations)
        {
            // Observations whose object is gone or is not a building are skipped. One matching
            // building is enough.
            return observations.Any(x => x.OnMapObject != null && x.OnMapObject is Building &&
                                         ((Building) x.OnMapObject).BuildingType == buildingType);
        }

        #endregion
    }
}
