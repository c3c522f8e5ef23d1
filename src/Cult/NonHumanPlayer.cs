/*
 * Computer-controlled player that joins the Neutrals cult and keeps bookkeeping for AI decisions:
 * for each AI order, a list of the persons currently executing it, and for each target type, a
 * count of units being promoted. Awake builds both collections, so the counting and registering
 * methods rely on it having run first. A promotion count rises when a unit is added and falls
 * through callbacks registered on that unit for cult change, death and promotion. Each callback
 * unregisters all three, so only the first of those events to fire is counted. Earner counts read
 * the Earn list for mines and the Pray list for other resource buildings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cult.AI;
using UnityEngine;

namespace Cult
{
    public class NonHumanPlayer : Player
    {
        [SerializeField] private OrdersCounter _ordersCounter;

        internal float lastTimeSkillUsed;

        private GameMechanicsParameters.AIParameters.DifficultyParameters _difficultyParameters;

        private Dictionary<EPersonType, int> _promotingUnits;

        protected GameMechanicsParameters.AIParameters.DifficultyParameters DifficultyParameters
        {
            get
            {
                // The parameters are read once and cached, so a later replacement of the game's
                // difficulty parameters is not picked up here.
                if (_difficultyParameters == null)
                {
                    _difficultyParameters = GameFlowController.i.GameMechanicsParameters.aiParameters.difficultyParameters;
                }

                return _difficultyParameters;
            }
        }

        internal virtual float SkillUsageFrequency
        {
            get
            {
                return DifficultyParameters.nonHumanPlayer.skillUsageFrequency;
            }
        }

        public int RetreatHackersCount
        {
            get
            {
                // Recomputed on every read by scanning the cult's hackers for those whose AIOrder
                // is RetreatToBase.
                var retreatingHackers = Cult.GetListOfUnitsOfType(EPersonType.Hacker).Count(hacker => hacker.AIOrder == OrderType.RetreatToBase);
                return retreatingHackers;
            }
        }

        public override void SelectProperCult()
        {
            Cult = CGC.i.PlayersControler.getCultByID(Cult.AvailableCults.Neutrals);
            // Sets the back-reference so the chosen cult points to this player.
            Cult.player = this;
        }

        protected override void Awake()
        {
            base.Awake();
            InitializePersonCollections();
        }

        private void InitializePersonCollections()
        {
            _ordersCounter = new OrdersCounter();

            var promotingUnitsTypes = GameFlowController.i.PrefabsManager.PromotingUnitsTypes;
            // Each promoting type starts at zero. Types outside PromotingUnitsTypes get no key, so
            // AddToPromotingUnits throws for them.
            _promotingUnits = promotingUnitsTypes.ToDictionary(personType => personType, personType => 0);
        }

        /// <summary>
        /// Left empty, so this player gets no default squads.
        /// </summary>
        public override void DefaultSquadsInitialization()
        {
        }

        internal int ExecutingAiOrderPersonCount(OrderType orderType)
        {
            return _ordersCounter.ExecutingAiOrderPersonCount(orderType);
        }

        internal void AddAiOrderPerson(OrderType aiOrder, PersonObject personObject)
        {
            _ordersCounter.AddAiOrderPerson(aiOrder, personObject);
        }

        internal void RemoveAiOrderPerson(OrderType aiOrder, PersonObject personObject)
        {
            _ordersCounter.RemoveAiOrderPerson(aiOrder, personObject);
        }

        public void AddToPromotingUnits(PersonObject best)
        {
            var promotingTo = best.PromoteAction.upgradeToType;
            // For example, the first unit promoting to a given type moves that type's count from 0
            // to 1.
            _promotingUnits[promotingTo]++;

            best.RegisterOnCultChanged(RemoveFromPromotingUnits);
            best.RegisterOnDeath(RemoveFromPromotingUnits);
            best.RegisterOnPromoted(RemoveFromPromotingUnits);
        }

        /// <summary>
        /// Runs once, on whichever of the three registered events fires first, because it
        /// unregisters itself from all of them.
        /// </summary>
        void RemoveFromPromotingUnits(OnMapObject promotingUnit)
        {
            promotingUnit.UnregisterOnCultChanged(RemoveFromPromotingUnits);
            promotingUnit.UnregisterOnDeath(RemoveFromPromotingUnits);
            promotingUnit.UnregisterOnPromoted(RemoveFromPromotingUnits);

            // The cast requires a PersonObject. The target type is read again at removal time, so
            // it must still be the type that was counted when the unit was added.
            var promotingUnitPerson = (PersonObject)promotingUnit;
            var promotingTo = promotingUnitPerson.PromoteAction.upgradeToType;

            _promotingUnits[promotingTo]--;
        }

        public int PromotingCount(EPersonType personType)
        {
            // TryGetValue leaves the count at 0 for a missing type, so unknown types report zero
            // instead of throwing.
            _promotingUnits.TryGetValue(personType, out var promotingUnitsCount);
            return promotingUnitsCount;
        }

        internal int EarnersWithSpecificTargetCount(ResourceBuilding targetBuilding)
        {
            return _ordersCounter.EarnersWithSpecificTargetCount(targetBuilding);
        }

        [Serializable]
        private class OrdersCounter
        {
            [SerializeField]
            private Dictionary<OrderType, List<PersonObject>> _executingAiOrderPersons;

            public OrdersCounter()
            {
                // Every OrderType value gets an empty list, so the indexers in the other methods
                // never miss a key.
                _executingAiOrderPersons = new Dictionary<OrderType, List<PersonObject>>();

                var allOrders = (OrderType[])Enum.GetValues(typeof(OrderType));

                foreach (var order in allOrders)
                {
                    _executingAiOrderPersons.Add(order, new List<PersonObject>());
                }
            }

            internal int ExecutingAiOrderPersonCount(OrderType order)
            {
                return _executingAiOrderPersons[order].Count;
            }

            public void AddAiOrderPerson(OrderType aiOrder, PersonObject personObject)
            {
                // A person is stored at most once per order. A duplicate add is logged as an error
                // and otherwise ignored.
                if (!_executingAiOrderPersons[aiOrder].Contains(personObject))
                {
                    _executingAiOrderPersons[aiOrder].Add(personObject);
                }
                else
                {
                    Debug.LogError($"Duplicated ai order for person: {personObject}");
                }
            }

            public void RemoveAiOrderPerson(OrderType aiOrder, PersonObject personObject)
            {
                // Removing a person who is not in the list changes nothing.
                _executingAiOrderPersons[aiOrder].Remove(personObject);
            }

            internal int EarnersWithSpecificTargetCount(ResourceBuilding targetBuilding)
            {
                // Mines are counted among Earn orders, and every other ResourceBuilding among Pray
                // orders.
                var ordersCollection = targetBuilding is Mine
                    ? _executingAiOrderPersons[OrderType.Earn]
                    : _executingAiOrderPersons[OrderType.Pray];

                // A unit counts if its Target is the building or its active GainResourcesStrategy
                // points at it. For example, one unit targeting a mine directly plus one whose
                // strategy names that mine gives 2.
                var earnersWithTheSameTarget = ordersCollection.Where(unit => {
                    if (unit.Target == targetBuilding) return true;

                    var gainResourcesStrategy = unit.person.ActiveStrategy as GainResourcesStrategy;
                    return gainResourcesStrategy != null && gainResourcesStrategy.ResourceBuilding == targetBuilding;
                }).ToList();

                return earnersWithTheSameTarget.Count;
            }
        }
    }
}
