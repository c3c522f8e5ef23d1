/*
 * Base for buildings that, once conquered, fill a capped resource store, both from a fixed income
 * on a timer and through workers on holo-locator spots. Subclasses supply the income, interval,
 * colour, bars and the interaction a worker must be doing. SetLevel reads the level's descriptor
 * to set the cap, the spot count and the model. Every change to the store goes through the
 * Resources setter, which raises OnResourceChanged with the difference. AddResources and
 * UseResources tell cap listeners when the store becomes full or stops being full. Passive income
 * runs only on the Photon master client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cult
{
    public abstract class ResourceBuilding : Building
    {
        private const float HOLOLOCATORS_RAYCAST_DISTANCE = 20f;

        private readonly LayerMask _navmeshBaseLayer = 1 << 15;
        
        [SerializeField]
        private Transform _modelsParent;

        /// <summary>
        /// Tracks the worker spots: whether each is free, booked or hired. Created in Awake and
        /// refreshed by SetLevel from the new model's locators.
        /// </summary>
        private HoloLocatorManager _holoLocatorManager;
        
        /// <summary>
        /// Cap listeners added through RegisterOnCapReached. True means the store is full, and
        /// false means it has room again.
        /// </summary>
        private Action<bool> _capReached;
        private Action _onDisable;
        private Coroutine _addingResources;

        private ColorCoding.Resources _colors;

        /// <summary>
        /// CustomUpdate starts a new income tick once CGC.time is more than ResourcesAddInterval
        /// past this value.
        /// </summary>
        private float _lastTimeIncome;
        
        [NonSerialized]
        private ResourceBuildingModelInfo _resourceBuildingModelInfo;
        protected int _resources;
        /// <summary>
        /// Rolling history of active income. It is reset on conversion, and ActiveIncomeInInterval
        /// reads its current value.
        /// </summary>
        [SerializeField]
        private ValueInTime _activeIncome;

        public event Action<int> OnResourceChanged;

        protected abstract ResourceBuildingBars BarsPrefab { get; }
        protected abstract float ResourcesAddInterval { get; }
        protected abstract int ResourceIncome { get; }
        protected abstract Color ResourceColor { get; }

        protected abstract bool ValidateInteraction(Person person);

        internal int ActiveIncomeInInterval => _activeIncome.ValueInInterval;
        /// <summary>
        /// The spot manager's income plus the building's own passive income. CustomUpdate records
        /// it on every tick, even when the store is full.
        /// </summary>
        internal int CurrentActiveIncome => _holoLocatorManager.Income + ResourceIncome;

        internal override bool CanAttachResourcer => _holoLocatorManager.HasFreeSpot;
        
        internal virtual bool ResourcingEnabled => true;
        
        public int MaxResourceCap { get; private set; }

        public int Resources
        {
            get => _resources;
            private set
            {
                // The change is measured against the old value: going from 30 to 50 sends +20, and
                // an unchanged value sends nothing.
                int change = value - _resources;
                _resources = value;
                
                if (change != 0)
                {
                    ResourceChanged(change);   
                }
            }
        }

        internal override string FirstBarText => $"{Resources} / {MaxResourceCap}";

        internal override float FirstBarValue => (float) Resources / MaxResourceCap;

        private void ResourceChanged(int change)
        {
            OnResourceChanged?.Invoke(change);
        }

        internal InterpolatingMaterial[] InterpolatingMaterials =>
            _resourceBuildingModelInfo.InterpolatingMaterials;

        protected ColorCoding.Resources Colors => _colors ?? (_colors = CGC.i.colorCoding.resources);

        internal bool HasResources => Resources > 0;
        
        internal override bool CanStoreMoreResources => Resources < MaxResourceCap;

        internal int CurrentResourcersCap => _holoLocatorManager.MaxCap;

        #region UNITY_MESSAGE

        protected override void Awake()
        {
            base.Awake();
            _holoLocatorManager = new HoloLocatorManager();
            _activeIncome = new ValueInTime(GameMechanics.incomeHistoryInterval);
        }

        protected override void OnEnable()
        {
            // Keeps the action returned by registration, which StopAddingResources invokes after
            // stopping its coroutine.
            _onDisable = RegisterOnDisable(StopAddingResources);
        }

        #endregion
        
        protected override void CreateAndInitializeBars()
        {
            ResourceBuildingBars barsPrefab = BarsPrefab;
            var bars = Instantiate(barsPrefab);
            AddChildrenImagesToFogOfWar(bars);
            bars.Initialize(this);
        }

        public override void CustomUpdate()
        {
            base.CustomUpdate();

            // Ticks only for a conquered building on the master client, at most once per interval.
            // With an interval of 5 and the last tick at 10, the next tick runs on the first
            // update after 15.
            if (conquered && PhotonNetwork.isMasterClient && CGC.time - _lastTimeIncome > ResourcesAddInterval)
            {
                _lastTimeIncome = CGC.time;
                // A full store gets nothing added, but active income below is still recorded.
                if (CanStoreMoreResources && ResourceIncome > 0)
                {
                    AddIncome();
                }
                
                _activeIncome.Increment(CurrentActiveIncome);
                _activeIncome.Update();
            }
        }

        private void AddIncome()
        {
            int income = ResourceIncome;
            InternalAddResources(income);
            MakeFloatingText(this, income);
        }

        /// <summary>
        /// Shows "+value" at the gatherer's position, only when the gatherer belongs to the local
        /// player's cult. The text is created with the resource colour and the local player's id.
        /// </summary>
        protected void MakeFloatingText(OnMapObject gatherer, int value)
        {
            if (gatherer.Cult == LocalPlayer.Cult)
            {
                Vector3 position = gatherer.transform.position;
                string text = $"+ {value}";
                CGC.i.FloatingTextManager.SyncCreateText(position, text, ResourceColor, LocalPlayer.playerId);
            }
        }

        private void StopAddingResources()
        {
            if (_addingResources != null)
            {
                StopCoroutine(_addingResources);
                _addingResources = null;
            }

            _onDisable?.Invoke();
        }

        internal override bool CanGatherResources(PersonObject personObject)
        {
            var personValid = ValidateInteraction(personObject.person);
            var busy = IsObjectGathering(personObject);
            var hasSpot = _holoLocatorManager.HasFreeSpot;
            var isAssigned = _holoLocatorManager.IsBookedBy(personObject);
            // A person qualifies when doing the right interaction and not already working here,
            // and either a spot is free or one is already booked for them. The booked case lets a
            // booked walker join even when no spot is free.
            return personValid && !busy && (hasSpot || isAssigned);
        }

        /// <summary>
        /// Only allies of this building that hold a hired spot count as gathering, and null gives
        /// false.
        /// </summary>
        internal override bool IsObjectGathering(OnMapObject onMapObject) =>
            onMapObject != null && IsAllyTo(onMapObject)
                                && _holoLocatorManager.IsHired(onMapObject);


        protected override void FinishConverting(Cult newCult, int newFaithValue, bool changeStrategy, bool visualizationAndAchievements)
        {
            base.FinishConverting(newCult, newFaithValue, changeStrategy, visualizationAndAchievements);

            _activeIncome.Reset();

            if (GameFlowController.i.GameMechanicsParameters.gameMechanics.buildingCounters)
            {
                peopleCounter = CreatePeopleCounter();
            }

            var capReached = !CanStoreMoreResources;
            CapReached(capReached);
        }

        internal bool TryToAttachGatherer(PersonObject personObject)
        {
            bool hired = false;

            if (CanGatherResources(personObject))
            {
                // Hired attaches at once. Booked reserves a spot and sends the person walking to
                // its position, and the call still returns false in that case.
                switch (_holoLocatorManager.TryToHire(personObject, out var holoPosition))
                {
                    case HoloLocatorManager.Reason.Hired:
                        hired = true;
                        break;
                    case HoloLocatorManager.Reason.Booked:
                        SendCandidateToTheSpot(personObject, holoPosition);
                        break;
                    case HoloLocatorManager.Reason.Rejected:
                        Debug.LogError("Problem with spot: rejected");
                        break;
                }
            }

            return hired;
        }

        private void SendCandidateToTheSpot(PersonObject personObject, Vector3 position)
        {
            MovementCommander movementCommander = personObject.person.MovementCommander;
            
            personObject.ResetTarget();
            
            movementCommander.SetArrivalDistance(0);
            movementCommander.NewDestination(position);
        }

        internal override int GetGatherResourcesPeopleCount() =>
            _holoLocatorManager.Count;

        internal override void RemoveFromGatherers(PersonObject personObject) =>
            _holoLocatorManager.ReleaseOccupant(personObject);

        internal IEnumerable<HoloLocatorSpot> GetHoloLocators() =>
            _holoLocatorManager.GetHoloLocatorsArray();

        internal override void SetLevel(OnMapObject.ELevel newLevel)
        {
            // Records whether the store had room before the cap changes, so listeners hear only
            // when the new cap flips that state. With 100 stored and the cap raised from 100 to
            // 150, it fires false.
            var capReached = CanStoreMoreResources;
            
            BuildingTypeDescriptor descriptor = PrefabsManager.onMapObjectDescriptors.buildingDescriptors.Find(this);
            var currentBuildingDescriptor = descriptor.GetResourceBuildingDescriptor(newLevel);
            
            maxAttachedPeople = currentBuildingDescriptor.holoLocatorsCount;
            MaxResourceCap = currentBuildingDescriptor.resourceCap;

            // The model has to exist before the spot manager updates, because the spots come from
            // its holo locators.
            _resourceBuildingModelInfo = UpdateModel(currentBuildingDescriptor.modelPrefab);
            
            _holoLocatorManager.UpdateHoloLocators(_resourceBuildingModelInfo.HoloLocators, maxAttachedPeople);
            
            // Subclass hook, run before base.SetLevel.
            AdditionalSetLevelActions(currentBuildingDescriptor);

            base.SetLevel(newLevel);

            if (capReached != CanStoreMoreResources)
            {
                CapReached(!CanStoreMoreResources);
            }
        }

        private ResourceBuildingModelInfo UpdateModel(ResourceBuildingModelInfo modelPrefab)
        {
            // The old model is destroyed, so only the new instance remains under _modelsParent.
            if (_currentModel != null)
            {
                Destroy(_currentModel.gameObject);
            }

            ResourceBuildingModelInfo instantiated = Instantiate(modelPrefab, _modelsParent);
            instantiated.transform.localPosition = Vector3.zero;
            AdjustHoloLocatorsPositions(instantiated.HoloLocators);
            _currentModel = instantiated;
            return instantiated;
        }

        //for now we keep positions only relative to X,Z so it doesn't break when we have
        //uneven landscapes
        private void AdjustHoloLocatorsPositions(Transform[] holoLocatorsParents)
        {
            foreach (var holoLocatorsParent in holoLocatorsParents)
            {
                Vector3 position = holoLocatorsParent.position;
                position.y = 0f;
                holoLocatorsParent.position = position;
            }
        }

        protected virtual void AdditionalSetLevelActions(BuildingTypeDescriptor.ResourceBuilding descriptor)
        {
            
        }

        internal Action RegisterOnCapReached(Action<bool> capReached)
        {
            _capReached += capReached;
            // The returned action removes the same delegate, so callers keep it to unsubscribe.
            return () => _capReached -= capReached;
        }

        internal void SetAnimatorsSpeed(float value)
        {
            _currentModel.SetAnimatorsSpeed(value);
        }

        protected virtual void InternalAddResources(int amount)
        {
            AddResources(amount);
        }

        internal int AddResources(int value)
        {
            // Returns the part that did not fit: with a cap of 100 and 90 stored, adding 25 stores
            // 100 and returns 15. Zero or negative values change nothing and return 0.
            int overLimited = 0;
            if (value > 0)
            {
                int withAdditional = Resources + value;

                if (withAdditional >= MaxResourceCap)
                {
                    overLimited = withAdditional - MaxResourceCap;
                    Resources = MaxResourceCap;
                    // Fires on every add that reaches the cap, including adds to a store that is
                    // already full.
                    CapReached(true);
                }
                else
                {
                    Resources = withAdditional;
                }
            }
            return overLimited;
        }
        
        private void CapReached(bool value)
        {
            _capReached?.Invoke(value);
        }

        internal int UseResources(int value)
        {
            // Returns the shortfall: with 10 stored, using 25 leaves 0 and returns 15. Zero or
            // negative values change nothing.
            int leftInDebt = 0;
            if (value > 0)
            {
                int oldValue = Resources;
                int withSub = Resources - value;

                if (withSub < 0)
                {
                    leftInDebt = -withSub;
                    Resources = 0;
                }
                else
                {
                    Resources = withSub;
                }

                // Listeners hear that the store has room again only when it was exactly full
                // before this use.
                if (oldValue == MaxResourceCap)
                {
                    CapReached(false);
                }
            }
            return leftInDebt;
        }

        internal void ResetResources()
        {
            Resources = 0;
        }

        public override void Save(ES3File writer)
        {
            base.Save(writer);
            var resourcesKey = $"{SavingID}_resources";
            writer.Save(resourcesKey, _resources);
        }
        
        public override void Load(ES3File reader)
        {
            base.Load(reader);
            var resourcesKey = $"{SavingID}_resources";
            // Assigned to the field, not the property, so loading raises no OnResourceChanged. A
            // missing key loads as 0.
            _resources = reader.Load(resourcesKey, 0);
        }

        public void ForceFireOccupantAndResetAiOrder()
        {
            // When an occupant is fired, its AI order is cleared; when none is returned, nothing
            // else happens.
            var firstOccupant = _holoLocatorManager.FireFirst();
            if (firstOccupant != null)
                firstOccupant.AIOrder = AI.OrderType.None;
        }
    }
}
