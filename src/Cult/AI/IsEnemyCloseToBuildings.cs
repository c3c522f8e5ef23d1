/*
 * Returns 100 when any observed enemy fighting unit is within considerDistance of any building
 * owned by the AI's cult. Otherwise it returns 0.
 */
using Apex.AI;
using Apex.Serialization;
using UnityEngine;

namespace Cult.AI
{
    public sealed class IsEnemyCloseToBuildings : ContextualScorerBase
    {
        #region Variables

        [ApexSerialization(defaultValue = 1f)]
        public float factor = 1;
        [ApexSerialization]
        public float maxScore = 100;
        [ApexSerialization]
        public float considerDistance = 40;
        #endregion

        #region Scorer

        public override float Score(IAIContext context)
        {
            var personUnitContext = (NonHumanPlayerContext) context;

            return IsEnemyCloseToCrucialBuildings(personUnitContext.ComputerPlayer) ? 100 : 0;
        }
        #endregion

        #region Helpers

        private bool IsEnemyCloseToCrucialBuildings(ComputerPlayer comp)
        {
            // Every building is checked against every observation until the first match, so the
            // cost grows with both counts.
            foreach (var building in comp.Cult.buildings)
            {
                foreach (var unitObservation in comp.FightingEnemyUnitObservations)
                {
                    // Comparing squared lengths avoids a square root, so a distance of 40 becomes
                    // a limit of 1600.
                    if ((unitObservation.Position - building.transform.position).sqrMagnitude < considerDistance*considerDistance
                    )
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
    }
}
