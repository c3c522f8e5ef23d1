/*
 * Returns the score as soon as any observed building of the chosen type is conquerable by the AI's
 * cult and has little enemy threat around it. Otherwise it returns zero. Threat is measured from
 * the AI's enemy observations within a radius that can be configured.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public class HasSeenNotSecuredBuilding : ContextualScorerBase
    {
        #region Variables

        [ApexSerialization] public BuildingTypeDescriptor.TypesOfBuildings buildingType = BuildingTypeDescriptor.TypesOfBuildings.Unknown;
        [ApexSerialization] public float thresholdDistanceToBeConsideredClose = 40;
        
        #endregion
        #region Scorer

        public override float Score(IAIContext context)
        {
            var computerPlayerContext = (NonHumanPlayerContext) context;
            var comp = computerPlayerContext.ComputerPlayer;

            var observations = comp.Observations;
            var enemyObservations = comp.EnemyObservations;
            foreach (var observation in observations)
            {
                // Observed units and other objects that are not buildings are skipped.
                var building = observation.OnMapObject as Building;
                if (building != null)
                {
                    if (building.IsOfTypeAndConquerable(buildingType, computerPlayerContext.Cult) && !HasSecurity(observation.OnMapObject, enemyObservations))
                    {
                        return score;
                    }
                }
            }

            return 0;
        }
        #endregion

        #region Helpers

        private bool HasSecurity(OnMapObject onMapObject,
            System.Collections.Generic.List<OnMapObjectObservation> enemyObservations)
        {
            // Threat above 1 within the radius counts as guarded. A building with threat of
            // exactly 1 or less is still a target.
            return onMapObject.ThreatAround(enemyObservations, thresholdDistanceToBeConsideredClose) > 1;
        }

        #endregion
    }
}
