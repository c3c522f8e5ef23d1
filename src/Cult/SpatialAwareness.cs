/*
 * Scans a sphere around a point for living map objects that the owner's faction can see, and sorts
 * them into shared lists: everything, allies, convertible and hostile. Initialize must set the
 * radius, layer mask and own collider before the first scan, and Awake caches the owner's
 * OnMapObject. AnalyzeSurroundings clears and refills all lists on every call, optionally sorts
 * them by distance, and returns unit facades for the objects that have unit properties. Later
 * queries read these lists by interaction or category, to check for targets or to total their
 * threat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Apex.DataStructures;
using Apex.GameState;
using Apex.Services;
using Apex.Steering;
using Apex.Units;
using UnityEngine;

namespace Cult
{    
    public class SpatialAwareness : MonoBehaviour
    {
        private float _scanRadius;
        private LayerMask _layers;
        private Collider _unitDataCollider;
        private bool _shouldSortWithDistance;
        private OnMapObject _myMapObject;
        private GameStateManager _gameStateManager;
        /// <summary>
        /// Refilled on every scan with facades of the scanned objects that carry IUnitProperties;
        /// AnalyzeSurroundings returns this instance.
        /// </summary>
        private DynamicArray<IUnitFacade> _units = new DynamicArray<IUnitFacade>();
        private List<OnMapObject> _everything = new List<OnMapObject>();
        private List<OnMapObject> _ally = new List<OnMapObject>();
        private List<OnMapObject> _convertable = new List<OnMapObject>();
        private List<OnMapObject> _hostile = new List<OnMapObject>();
        /// <summary>
        /// compareTo is set during a sorted scan, but the sorting itself is done by the OrderBy in
        /// AnalyzeSurroundings.
        /// </summary>
        protected DistanceComparer<IUnitFacade> _unitComparer = new DistanceComparer<IUnitFacade>(true);

        public List<OnMapObject> Everything { get => _everything; }
        public List<OnMapObject> Ally { get => _ally; }
        public List<OnMapObject> Convertable { get => _convertable; }
        public List<OnMapObject> Hostile { get => _hostile; }

        /// <summary>
        /// GameServices is read on first use and cached afterwards.
        /// </summary>
        private GameStateManager GameStateManager
        {
            get
            {
                if(_gameStateManager == null)
                {
                    _gameStateManager = GameServices.gameStateManager;
                }
                return _gameStateManager;
            }
        }

        /// <summary>
        /// Must be called before AnalyzeSurroundings; until then the radius is 0 and the layer mask
        /// is empty.
        /// </summary>
        public void Initialize(float scanRadius, LayerMask layers, Collider unitDataCollider, bool shouldSortWithDistance)
        {
            _scanRadius = scanRadius;
            _layers = layers;
            _unitDataCollider = unitDataCollider;
            _shouldSortWithDistance = shouldSortWithDistance;
        }

        private void Awake()
        {
            _myMapObject = GetComponent<OnMapObject>();
        }

        public DynamicArray<IUnitFacade> AnalyzeSurroundings(Vector3 projPos)
        {

            // Every list is cleared before the early return below, so an empty scan also leaves
            // all categories empty.
            _units.Clear();
            _everything.Clear();
            _ally.Clear();
            _convertable.Clear();
            _hostile.Clear();

            Collider[] allColliders = UnityServices.physics.OverlapSphere(projPos, _scanRadius, _layers);
            int receivedColliders = allColliders.Length;
            if (receivedColliders == 0)
            {
                // Returns null rather than the empty array when nothing overlaps, so callers must
                // handle null.
                return null;
            }

            for (int i = 0; i < receivedColliders; ++i)
            {         
                // The owner's own collider is passed so the owner never counts itself.
                TryToAdd(_unitDataCollider, allColliders[i]);                
            }

            if (_shouldSortWithDistance)
            {
                _unitComparer.compareTo = projPos;
                // Sorts by squared distance from this object's position, not from projPos. OrderBy
                // builds a new list, so a reference to Everything taken before the scan no longer
                // matches it.
                _everything = _everything.OrderBy(mapObject => (mapObject.transform.position - _myMapObject.transform.position).sqrMagnitude).ToList();
            }

            // Runs after sorting, so the ally, convertible and hostile lists keep the distance
            // order.
            DistributeToLists();

            return _units;
        }

        private void TryToAdd(Collider unitDataCollider, Collider otherUnit)
        {
            if (otherUnit != null && !otherUnit.Equals(unitDataCollider))
            {
                var unit = otherUnit.GetComponent<OnMapObject>();
                // Dead units are dropped, and so are units standing where the owner's player has
                // no visibility.
                if (unit != null && unit.IsDead() == false)
                {
                    if(CGC.i.IsPositionRevealedByFaction(unit.Position, _myMapObject.Cult.player))
                    {
                        _everything.Add(unit);
                    }                    
                }
            }
        }

        private void DistributeToLists()
        {
            foreach (var oneOfThem in _everything)
            {
                var unitProperties = oneOfThem.GetComponent<IUnitProperties>();
                if (unitProperties != null)
                {
                    var unit = this.GameStateManager.GetUnitFacade(oneOfThem.gameObject);
                    _units.Add(unit);
                }
                var otherUnit = oneOfThem as OnMapObject;
                // Allies go only to _ally. Every other unit goes to _convertable, and also to
                // _hostile when it is hostile or furious; e.g. an enemy soldier is in both lists.
                if (_myMapObject.IsAllyTo(otherUnit))
                {
                    _ally.Add(otherUnit);
                }
                else
                {
                    if (_myMapObject.IsHostileTo(otherUnit) || otherUnit.isFurious)
                    {
                        _hostile.Add(otherUnit);
                    }
                    _convertable.Add(otherUnit);
                }
            }
        }

        /// <summary>
        /// Returns true only when every given interaction has at least one valid target; with no
        /// interactions it returns true.
        /// </summary>
        public bool HasAnyPossibleTargets(params Interaction.Interactions[] interactions)
        {
            bool hasAtLeastOneInteractionTarget = true;
            foreach (Interaction.Interactions interaction in interactions)
            {
                // This is one of the shared category lists, so units that fail the check are
                // removed from Ally, Convertable or Hostile until the next scan.
                List<OnMapObject> units = PossibleTargets(interaction);

                // Iterates backwards so removals do not shift entries that have not been checked
                // yet.
                for (int i = units.Count - 1; i >= 0; i--)
                {
                    OnMapObject unit = units[i];
                    if (!_myMapObject.CanIDoThistToYou(unit, interaction))
                    {
                        units.Remove(unit);
                    }
                }

                hasAtLeastOneInteractionTarget = hasAtLeastOneInteractionTarget && units.Count > 0;
            }

            return hasAtLeastOneInteractionTarget;
        }

        public List<OnMapObject> PossibleTargets(Interaction.Interactions interaction)
        {
            // Heal, Earn and Worship use allies; Convert and Conquer use non-allies; every other
            // interaction uses hostiles.
            if (interaction == Interaction.Interactions.Heal ||
                interaction == Interaction.Interactions.Earn ||
                interaction == Interaction.Interactions.Worship)
            {
                return _ally;
            }
            else if (interaction == Interaction.Interactions.Convert ||
                interaction == Interaction.Interactions.Conquer)
            {
                return _convertable;
            }
            else
            {
                return _hostile;
            }
        }

        internal IList<OnMapObject> ProperToInteractUnits(UnitsToInteract unitsToInteract)
        {
            switch (unitsToInteract)
            {
                case UnitsToInteract.Convertable:
                    return Convertable;
                case UnitsToInteract.Everything:
                    return Everything;
                case UnitsToInteract.Hostile:
                    return Hostile;
                case UnitsToInteract.Ally:
                    return Ally;
                default:
                    // Values outside the four categories give null.
                    return null;
            }
        }

        public float ThreatOf(UnitsToInteract typeToInteract)
        {
            IList<OnMapObject> units = ProperToInteractUnits(typeToInteract);

            // Sum of each unit's CurrentThreat(true); an empty category gives 0.
            float threat = units.Sum(unit => unit.CurrentThreat(true));
            return threat;
        }

        public enum UnitsToInteract
        {
            Convertable,
            Hostile,
            Everything,
            Ally
        }
    }
}
