/*
 * A serializable pairing of a squad specialization with a list of unit requests; the list starts
 * out empty.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    [System.Serializable]
    public class SquadRequestForSpecialization
    {
        public List<AI.UnitRequest> unitRequests = new List<AI.UnitRequest>();
        public AI.ESquadSpecialization squadSpecialization;
    }
}
