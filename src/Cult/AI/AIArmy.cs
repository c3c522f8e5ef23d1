/*
 * Keeps a list of squad requests and merges them into one combined request holding a single count
 * per person type. The funding and unlock scorers read that merged result through
 * CashedSimplifiedSquadRequest, and GetNeededArmy hands the same merge to other callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult.AI
{
    public class AIArmy : MonoBehaviour
    {
        private SquadRequest _cashedSimplifiedSquadRequest;

        [SerializeField]
        internal List<SquadRequest> squadRequests = new List<SquadRequest>();

        /// <summary>
        /// Despite the name, the getter rebuilds the merged request on every access and overwrites
        /// the field, so each read reflects the current squadRequests.
        /// </summary>
        internal SquadRequest CashedSimplifiedSquadRequest
        {
            get
            {
                _cashedSimplifiedSquadRequest = SimplifyToOneSquad();
                return _cashedSimplifiedSquadRequest;
            }
        }

        /// <summary>
        /// Sums unit counts per person type across all requests, in the order types are first seen;
        /// for example, {A:2, B:1} and {A:3} give {A:5, B:1}. Counters are new UnitRequest objects,
        /// so the source requests are left unchanged, and an empty list gives an empty squad.
        /// </summary>
        internal SquadRequest SimplifyToOneSquad()
        {
            var simpleSquad = new SquadRequest();
            foreach (var request in squadRequests)
            {
                foreach (var unitRequest in request.unitRequests)
                {
                    var type = unitRequest.personType;
                    var counter = simpleSquad.GetCounterOfType(type);
                    if (counter == null)
                    {
                        counter = new UnitRequest(unitRequest.personType, 0);
                        simpleSquad.unitRequests.Add(counter);
                    }

                    counter.count += unitRequest.count;
                }
            }

            return simpleSquad;
        }

        internal List<Tuple<EPersonType, int>> OverallNeedForPersonTypes()
        {
            var needs = new List<Tuple<EPersonType, int>>();

            foreach (var request in squadRequests)
            {
                foreach (var unitRequest in request.unitRequests)
                {
                    var type = unitRequest.personType;
                    var count = unitRequest.count;
                    var counter = needs.Find(x => x.Item1 == type);
                    if (counter != null)
                    {
                        counter.Item2 += count;
                    }
                    else
                    {
                        needs.Add(new Tuple<EPersonType, int>(type, count));
                    }
                }
            }

            return needs;
        }

        /// <summary>
        /// Returns a freshly merged request without storing it in the cached field.
        /// </summary>
        public SquadRequest GetNeededArmy()
        {
            return SimplifyToOneSquad();
        }
    }
}
