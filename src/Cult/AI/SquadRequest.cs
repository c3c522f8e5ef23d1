/*
 * Describes a wanted squad as a priority plus a list of per-person-type unit counts. Counts may go
 * negative after subtraction, which marks a shortage. Faith cost, money cost and threat are summed
 * lazily from each type's upgrading action price and person descriptor, and the total unit count
 * is also computed once on first read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cult.AI
{
    [Serializable]
    public class SquadRequest
    {
        private const float CUMULATIVE_THREAT_THRESHOLD = 200f;

        private float _cumulativeFaithCost;
        private float _cumulativeMoneyCost;
        private float _cumulativeThreat;
        private bool _cumulativeValuesCalculated;
        private int _overallCounter;
        private bool _wasCalculated;
        [SerializeField]
        internal int priority;

        [SerializeField]
        internal List<UnitRequest> unitRequests = new List<UnitRequest>();

        public SquadRequest()
        {
        }

        /// <summary>
        /// Creates new UnitRequest objects; with inverse set, every count is negated, so 3 becomes
        /// -3.
        /// </summary>
        public SquadRequest(SquadRequest copy, bool inverse = false)
        {
            priority = copy.priority;
            foreach (var copyUnitRequest in copy.unitRequests)
            {
                var counter = (inverse ? -1 : 1) * copyUnitRequest.count;
                unitRequests.Add(new UnitRequest(copyUnitRequest.personType, counter));
            }
        }

        /// <summary>
        /// Each listed type gets 2 units at priority 3; a repeated type produces separate entries.
        /// </summary>
        public SquadRequest(List<EPersonType> types)
        {
            priority = 3;
            foreach (var type in types)
            {
                unitRequests.Add(new UnitRequest(type, 2));
            }
        }

        /// <summary>
        /// Adds the same UnitRequest objects, not copies, so later count changes here are also seen
        /// through the source request.
        /// </summary>
        public SquadRequest(SquadRequestForSpecialization requestForSpecialization)
        {
            priority = 3;
            foreach (var unitRequest in requestForSpecialization.unitRequests)
            {
                unitRequests.Add(unitRequest);
            }
        }

        public float CumulativeFaithCost
        {
            get
            {
                if (!_cumulativeValuesCalculated)
                {
                    UpdateCumulativeCosts();
                }

                return _cumulativeFaithCost;
            }
        }

        public float CumulativeMoneyCost
        {
            get
            {
                if (!_cumulativeValuesCalculated)
                {
                    UpdateCumulativeCosts();
                }

                return _cumulativeMoneyCost;
            }
        }

        public float CumulativeThreat
        {
            get
            {
                if (!_cumulativeValuesCalculated)
                {
                    UpdateCumulativeCosts();
                }

                return _cumulativeThreat;
            }
        }

        public void AdjustToRequestedThreatValue(float threat)
        {
        }

        /// <summary>
        /// Runs on the first read of any cumulative value, then the flag keeps the results. Changes
        /// made to unitRequests afterwards are not reflected. Types without an upgrading action add
        /// nothing; for example, 3 units whose action costs 50 faith add 150 faith.
        /// </summary>
        private void UpdateCumulativeCosts()
        {
            _cumulativeValuesCalculated = true;
            _cumulativeFaithCost = 0;
            _cumulativeMoneyCost = 0;
            _cumulativeThreat = 0;
            for (var i = 0; i < unitRequests.Count; i++)
            {
                var upgradingAction = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors
                    .GetUpgradingAction(unitRequests[i].personType);
                if (upgradingAction != null)
                {
                    var actionPrice = GameFlowController.i.PrefabsManager.actionDescriptors
                        .FindByType(upgradingAction.Value);
                    var personDescriptor = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.personDescriptors
                        .FindByType(unitRequests[i].personType);
                    _cumulativeFaithCost += actionPrice.faithCost * unitRequests[i].count;
                    _cumulativeMoneyCost += actionPrice.moneyCost * unitRequests[i].count;
                    _cumulativeThreat += personDescriptor.ThreatFactor * unitRequests[i].count;
                }
            }
        }

        /// <summary>
        /// Returns the first entry of the given type, or null if there is none.
        /// </summary>
        internal UnitRequest GetCounterOfType(EPersonType typeOfPerson)
        {
            foreach (var unitRequest in unitRequests)
            {
                if (unitRequest.personType == typeOfPerson)
                {
                    return unitRequest;
                }
            }

            return null;
        }

        /// <summary>
        /// A type not yet present is added with a negated count; for example, subtracting 2 of a
        /// missing type adds an entry with -2.
        /// </summary>
        public void SubstractCounter(UnitRequest otherUnitRequest)
        {
            var unitRequestOfCurrentType = GetCounterOfType(otherUnitRequest.personType);

            if (unitRequestOfCurrentType == null)
            {
                unitRequestOfCurrentType = new UnitRequest(otherUnitRequest.personType, -otherUnitRequest.count);
                unitRequests.Add(unitRequestOfCurrentType);
            }
            else
            {
                unitRequestOfCurrentType.count -= otherUnitRequest.count;
            }
        }

        public void SubstractSquad(SquadRequest squadRequest)
        {
            for (var i = 0; i < squadRequest.unitRequests.Count; i++)
            {
                SubstractCounter(squadRequest.unitRequests[i]);
            }
        }

        /// <summary>
        /// True when any count is below zero, which means subtraction took more units than this
        /// request held.
        /// </summary>
        public bool HasShortages()
        {
            for (var i = 0; i < unitRequests.Count; i++)
            {
                if (unitRequests[i].count < 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sums the counts on the first call only; later calls return that stored total even if
        /// counts change.
        /// </summary>
        public int GetOverallCounter()
        {
            if (!_wasCalculated)
            {
                _wasCalculated = true;

                foreach (var unitRequest in unitRequests)
                {
                    _overallCounter += unitRequest.count;
                }
            }

            return _overallCounter;
        }
    }
}
