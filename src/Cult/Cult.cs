/*
 * Tracks one faction's economy, people, buildings and unlocked technologies, and answers rule
 * queries about its creed. Money is split between a capped pocket and the mines' stored resources,
 * and faith between temples and believers. Each change is spread over those sources with
 * MathHelper.SplitIntoSources, then UpdateMoney or UpdateFaith re-sums the totals and reports the
 * difference to cultObject. The Add and Remove methods for believers, temples, mines and buildings
 * keep the side lists, level-up subscriptions, maximums and population limit in step. Lazy
 * properties pull shared parameters from the GameFlowController, CGC and RentaTroManager
 * singletons on first use, and cultObject and player must be assigned before most methods run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cult.AI;
using RentaTro;
using RentaTro.AchievementsAndLeaderboards;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
    [Serializable]
    public class Cult : ISavable
    {
        #region SERIALIZED_FIELDS

        /// <summary>
        /// Unlocked technology list. Save writes it out key by key and Load rebuilds it, and
        /// UnlockTechnology keeps it free of duplicates.
        /// </summary>
        [SerializeField] private List<ActionBase.PossibleActions> _unlockedTechnologies = new List<ActionBase.PossibleActions>();

        #endregion

        #region VARIABLES

        /// <summary>
        /// Every person in the cult, including heroes and units being converted. Faith totals,
        /// fighter counts and the per-type lists are all derived from it, and CalculateStats drops
        /// null entries from it.
        /// </summary>
        public List<PersonObject> belivers = new List<PersonObject>();
        /// <summary>
        /// Holds only the believers whose ShouldCountInPopulation was true when they were added.
        /// Population counts this list, so the limit checks ignore units that don't count.
        /// </summary>
        public List<PersonObject> populationIncludedUnits = new List<PersonObject>();
        public List<PersonObject> specialUnits = new List<PersonObject>();
        /// <summary>
        /// Its Count drives CalculatePersonsLimit, so changes should go through AddBuilding and
        /// RemoveBuilding to keep the limit current.
        /// </summary>
        public List<Building> buildings = new List<Building>();
        public List<Temple> temples = new List<Temple>();

        public List<Mine> mines = new List<Mine>();

        private List<Checkpoint> _checkpoints = new List<Checkpoint>();

        public string cultName;

        /// <summary>
        /// Scene-side counterpart that is told about money, faith and population changes. It is not
        /// serialized, so it must be assigned again before UpdateMoney, UpdateFaith or AddBeliever
        /// run.
        /// </summary>
        [NonSerialized]
        public CultObject cultObject;

        #region INTERNAL
        [NonSerialized]
        public List<Person> priests = new List<Person>();
        #endregion

        public Dogma.PossibleDogmas creed = Dogma.PossibleDogmas.BlankCreed;

        #region PROTECTED

        /// <summary>
        /// Incremented in AddBeliever for each ModelCitizen and advanced by
        /// UpdateConvertedCitizens. ConvertedCitizensInInterval reads its windowed value.
        /// </summary>
        [SerializeField]
        private ValueInTime _convertedCitizens = new ValueInTime(4, 60f);

        #endregion

        #endregion

        #region FIELDS

        #region PRIVATE

        /// <summary>
        /// Shared by all cults and filled once by the Creeds property.
        /// </summary>
        private static List<AvailableCults> _creeds;

        /// <summary>
        /// List of people, who have intent to fight.
        /// </summary>
        private List<EPersonType> typesOfFighters = new List<EPersonType>();

        private AttackedOnMapObjects _attackedOnMapObjects = new AttackedOnMapObjects();

        #region PROTECTED

        /// <summary>
        /// Limit of people (units), whom the faction can accommodate.
        /// </summary>
        private int _amount = 10000;

        /// <summary>
        /// Time of last sound of exceeded population.
        /// </summary>
        private double _lastTimeBelieversLimitReached = double.MinValue;

        /// <summary>
        /// Money held outside the mines, kept at or below EconomyParameters.baseCryptoCap by
        /// AddMoney and AddMoneyToCultPocket.
        /// </summary>
        private int _cultPocketMoney;
        /// <summary>
        /// Cached total of the pocket plus every mine's Resources, rewritten only by UpdateMoney.
        /// </summary>
        private int _money;
        /// <summary>
        /// Cached sum of temple resources and believers' faith, rewritten only by UpdateFaith.
        /// </summary>
        private int _faith;
        private int _desiredPrayersCount;
        private int _desiredMinersCount;
        private float _lastTime;
        private int _maxFaith;
        private int _maxFaithOfUnits;
        private int _unlockedTechnologiesFromAction;
        private GameMechanicsParameters.EconomyParameters _economyParameters;

        /// <summary>
        /// Believers grouped by type. The keys come from InitializeBelieversTypesList, which must
        /// run before AddBeliever because indexing a missing key throws.
        /// </summary>
        private Dictionary<EPersonType, List<PersonObject>> _believersTypes =
            new Dictionary<EPersonType, List<PersonObject>>();

        private RentaTro.AchievementsAndLeaderboards.AchievementsAndLeaderboardsManager
            _achievementsAndLeaderboardsManager;

        private GameMechanicsParameters.TimePeriods _timePeriods;
        /// <summary>
        /// Each of these three caches the nearest building of its kind to the team HQ. It is
        /// computed on first read and reused while it stays non-null.
        /// </summary>
        private Mine _closestMineToHq;
        private Temple _closestTempleToHq;
        private Building _closestGunShopToHq;

        #endregion

        #endregion

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Only these three person types are counted as FightingUnits by CalculateStats.
        /// </summary>
        public Cult()
        {
            typesOfFighters.Add(EPersonType.DefenderOfFaith);
            typesOfFighters.Add(EPersonType.Penitent);
            typesOfFighters.Add(EPersonType.GodsWarrior);
        }

        #endregion

        #region PROPERTIES

        #region STATIC
        /// <summary>
        /// Built on first access and reused afterwards. GetRandomCreed copies it before removing an
        /// entry, so the shared list never shrinks.
        /// </summary>
        private static List<AvailableCults> Creeds
        {
            get
            {
                if (_creeds == null)
                {
                    _creeds = new List<AvailableCults>()
                    {
                        AvailableCults.Legion,
                        AvailableCults.Divine_AI,
                        AvailableCults.LightBringers
                    };
                }

                return _creeds;
            }
        }
        #endregion
        #region INTERNAL

        internal int FightingUnits { get; private set; }

        public int MaxMoney { get; private set; }

        /// <summary>
        /// The first read requires GameFlowController.i and its GameMechanicsParameters to exist,
        /// and later reads use the cached reference. The next two properties follow the same
        /// pattern with their own singletons.
        /// </summary>
        private GameMechanicsParameters.EconomyParameters EconomyParameters
        {
            get
            {
                if (_economyParameters == null)
                {
                    _economyParameters = GameFlowController.i.GameMechanicsParameters.economyParameters;
                }

                return _economyParameters;
            }
        }

        protected AchievementsAndLeaderboardsManager AchievementsAndLeaderboardsManager
        {
            get
            {
                if (_achievementsAndLeaderboardsManager == null)
                {
                    _achievementsAndLeaderboardsManager = RentaTroManager.instance.achievements;
                }

                return _achievementsAndLeaderboardsManager;
            }
        }

        public GameMechanicsParameters.TimePeriods TimePeriods
        {
            get
            {
                if (_timePeriods == null)
                {
                    _timePeriods = GameFlowController.i.GameMechanicsParameters.timePeriods;
                }

                return _timePeriods;
            }
        }
        #endregion
        #region PUBLIC

        public int ConvertedCitizensInInterval
        {
            get { return _convertedCitizens.ValueInInterval; }
        }

        /// <summary>
        /// Starts at the value of _amount. CalculatePersonsLimit overwrites it whenever a building
        /// is added or removed or a dogma status changes.
        /// </summary>
        public int PersonsLimit
        {
            get
            {
                return _amount;
            }
            private set
            {
                _amount = value;
            }
        }
        
        public int Population
        {
            get { return populationIncludedUnits.Count; }
        }

        /// <summary>
        /// Reference to player object to which cult is assigned.
        /// </summary>
        [NonSerialized]
        internal Player player;

        /// <summary>
        /// A cult has been selected as a neutral faction.
        /// </summary>
        public bool IsNeutral
        {
            // Reference comparison with the neutral player's cult, so
            // CGC.i.PlayersControler.Neutral must be set.
            get { return this == NeutralCult(); }
        }


        /// <summary>
        /// A cult belongs to local player.
        /// </summary>
        public bool IsLocalPlayerFaction
        {
            get { return this == CGC.i.PlayersControler.localPlayer.Cult; }
        }

        /// <summary>
        /// A cult belongs to the team to which the local player is assigned. It is possible that the cult will not belong to
        /// the local player but to an ally. He still can boost this cult or use its people.
        /// </summary>
        public bool IsLocalPlayerTeam
        {
            // Compares Team objects, so an ally's cult also gives true. The player field must be
            // assigned.
            get { return player.Team == CGC.i.PlayersControler.localPlayer.Team; }
        }

        public bool IsEnemy
        {
            // Example: an allied cult gives false because IsLocalPlayerTeam is true, and the
            // neutral cult gives false through IsNeutral.
            get { return !IsLocalPlayerTeam && !IsNeutral; }
        }

        #region Crypto

        public int Money
        {
            get { return _money; }
        }

        public bool HasSpaceInPocket
        {
            // True while the pocket is below the cap. With a cap of 100, a pocket of 99 gives true
            // and 100 gives false. Mine storage is not considered.
            get { return _cultPocketMoney < EconomyParameters.baseCryptoCap; }
        }

        #endregion

        #region Faith

        public int Faith
        {
            get { return _faith; }
        }

        public int MaxFaith
        {
            get { return _maxFaith; }
        }

        public int MaxFaithOfUnits
        {
            get { return _maxFaithOfUnits; }
        }

        #endregion

        #endregion

        #endregion

        #region METHODS

        #region STATIC
        public static Cult NeutralCult()
        {
            return CGC.i.PlayersControler.Neutral.Cult;
        }

        /// <summary>
        /// Copies the creed list, removes the excluded creed and picks an index with
        /// UnityEngine.Random.Range, whose integer upper bound is exclusive. Example: excluding
        /// Legion leaves two creeds, so the index is 0 or 1. A creed that is not in the list leaves
        /// all three as candidates.
        /// </summary>
        public static AvailableCults GetRandomCreed(AvailableCults exceptCreed)
        {
            List<AvailableCults> creeds = new List<AvailableCults>(Creeds);
            creeds.Remove(exceptCreed);
            int id = UnityEngine.Random.Range(0, creeds.Count);
            return creeds[id];
        }
        #endregion

        #region PUBLIC
        #region Property getters

        public int DesiredPrayersCount
        {
            get
            {
                return _desiredPrayersCount;
            }
        }

        public int DesiredMinersCount
        {
            get
            {
                return _desiredMinersCount;
            }
        }

        #endregion

        internal PersonObject MyProphet
        {
            get { return player.prophet; }
        }
                

        internal int BelieversCount
        {
            get { return belivers.Count; }
        }

        public int CheckpointsCount
        {
            get { return _checkpoints.Count; }
        }

        public int BuildingsCount
        {
            get { return buildings.Count; }
        }

        public int NonSeraphBuildingsCount
        {
            // Buildings count minus checkpoints count; for example, 7 buildings and 2 checkpoints
            // give 5.
            get { return BuildingsCount - CheckpointsCount; }
        }

        public int MoneyGain
        {
            // Reads the player totals that GatherMoney and GatherFaith increment.
            get { return player.CryptoCollected; }
        }

        public int FaithGain
        {
            get { return player.FaithCollected; }
        }
        
        public int UnlockedTechnologiesFromAction
        {
            get { return _unlockedTechnologiesFromAction; }
        }

        internal List<ActionBase.PossibleActions> UnlockedTechnologies
        {
            get { return _unlockedTechnologies; }
        }

        internal Mine ClosestMineToHq
        {
            get
            {
                // Searches CGC.i.PersonManager's mines rather than this cult's mines list,
                // measured from the team HQ, so player.Team.Hq must exist.
                if (_closestMineToHq == null)
                {
                    Vector3 position = player.Team.Hq.Position;
                    var mines = CGC.i.PersonManager.Mines;
                    _closestMineToHq = mines.WithClosestPositionTo(position);
                }

                return _closestMineToHq;
            }
        }

        internal Temple ClosestTempleToHq
        {
            get
            {
                if (_closestTempleToHq == null)
                {
                    Vector3 position = player.Team.Hq.Position;
                    var temples = CGC.i.PersonManager.Temples;
                    _closestTempleToHq = temples.WithClosestPositionTo(position);
                }

                return _closestTempleToHq;
            }
        }

        internal Building ClosestGunShopToHq
        {
            get
            {
                if (_closestGunShopToHq == null)
                {
                    Vector3 position = player.Team.Hq.Position;
                    // Filters PersonManager's buildings down to Arsenal instances before picking
                    // the nearest one.
                    var gunShops = CGC.i.PersonManager.Buildings.Where(building => building is Arsenal);
                    _closestGunShopToHq = gunShops.WithClosestPositionTo(position);
                }

                return _closestGunShopToHq;
            }
        }

        public float AllyCombatUnitsForceSum
        {
            get
            {
                // Only believers flagged as combat units contribute, each by CurrentThreat(true).
                return belivers.Where(b => b.IsCombatUnit).Sum(b => b.CurrentThreat(true));
            }
        }

        /// <summary>
        /// Mine and GunShop map to their caches, and any other value falls back to the temple
        /// cache.
        /// </summary>
        public Building ClosestBuildingToHq(EClosestBuildingToHqType buildingType)
        {
            if (buildingType == EClosestBuildingToHqType.Mine)
            {
                return ClosestMineToHq;
            }

            if (buildingType == EClosestBuildingToHqType.GunShop)
            {
                return ClosestGunShopToHq;
            }

            return ClosestTempleToHq;
        }
        
        public Building ClosestRallyPoint(Vector3 position)
        {
            // Only buildings with isRallyPoint set are searched.
            var rallyPoints = buildings.Where(building => building.isRallyPoint);
            return FindClosestBuildingTo(rallyPoints, position);
        }

        private Building FindClosestBuildingTo(IEnumerable<Building> buildingsToSearch, Vector3 position)
        {
            return buildingsToSearch.WithClosestPositionTo(position);
        }

        public Building FindClosestBuildingTo(Vector3 position)
        {
            return buildings.WithClosestPositionTo(position);
        }

        /// <summary>
        /// MaxFaith is every believer's MaxContainingFaith, prophet included, plus every temple's
        /// MaxResourceCap. MaxFaithOfUnits uses BaseMaxFaith and skips prophets. Example: a prophet
        /// with 50, two units with 10 each and one temple with 100 give MaxFaith 170 and
        /// MaxFaithOfUnits 20.
        /// </summary>
        private void RecalculateMaxFaith()
        {
            _maxFaith = 0;
            _maxFaithOfUnits = 0;
            foreach (PersonObject believer in belivers)
            {
                _maxFaith += believer.MaxContainingFaith;
                if (!believer.IsProphet)
                {
                    _maxFaithOfUnits += believer.personStats.BaseMaxFaith;
                }
            }

            foreach (Temple temple in temples)
            {
                _maxFaith += temple.MaxResourceCap;
            }
        }

        /// <summary>
        /// Unlocks the map's technologies first, then the free ones. UnlockTechnology skips
        /// duplicates, so an entry in both lists is added once.
        /// </summary>
        public void Init()
        {
            UnlockTechnologies(CGC.i.mapSettings.unlockedTechnologies);
            List<ActionBase.PossibleActions> freeTechnologies = GameFlowController.i.PrefabsManager.onMapObjectDescriptors
                .FreeTechnologies;
            UnlockTechnologies(freeTechnologies);
        }

        /// <summary>
        /// In skirmish, a request above MaxMoney upgrades the first First-level mine so it can hold
        /// the excess. The pocket is then emptied and every mine reset, and AddMoney fills the
        /// pocket up to the cap and spills the rest into the mines. Example: with a cap of 100 and
        /// a value of 400, the pocket gets 100 and the mines 300.
        /// </summary>
        internal void InitializeMoneyValue(int value, bool isSkirmish)
        {
            if (isSkirmish && value > MaxMoney)
            {
                var mine = mines.FirstOrDefault(mine => mine.Level == OnMapObject.ELevel.First);
                if (mine != null)
                {
                    var descriptor = GameFlowController.i.PrefabsManager.onMapObjectDescriptors.buildingDescriptors.Mine;
                    // The excess passed in is value minus the pocket cap, which is the part the
                    // mines must hold.
                    SetEnoughLevel(value - EconomyParameters.baseCryptoCap, descriptor, mine);
                }
            }

            _cultPocketMoney = 0;
            foreach (var mine in mines)
            {
                mine.ResetResources();
            }

            AddMoney(value);
        }

        /// <summary>
        /// Picks the Second level when the value fits the Second-level resourceCap, otherwise
        /// Third. Example: with a Second-level cap of 500, a value of 300 gives Second and 700
        /// gives Third.
        /// </summary>
        private void SetEnoughLevel(int value, BuildingTypeDescriptor resourceDescriptor, ResourceBuilding nextMine)
        {
            BuildingTypeDescriptor.ResourceBuilding secondLevelDescriptor =
                resourceDescriptor.GetResourceBuildingDescriptor(OnMapObject.ELevel.Second);
            OnMapObject.ELevel lvl;
            if (value <= secondLevelDescriptor.resourceCap)
            {
                lvl = OnMapObject.ELevel.Second;
            }
            else
            {
                lvl = OnMapObject.ELevel.Third;
            }

            nextMine.SetLevel(lvl);
        }

        /// <summary>
        /// Drains all current faith first, then refills by priority: heroes to full, then other
        /// believers. Those believers are filled to full in skirmish but only up to half otherwise,
        /// and temples take what is left. In skirmish any remainder upgrades a First-level temple
        /// and is offered to the temples again. UpdateFaith runs once at the end to publish the new
        /// total.
        /// </summary>
        internal void InitializeFaithValue(int amount, bool isSkirmish)
        {
            // Passing MaxFaith empties temples and believers, so the starting value replaces the
            // current faith rather than adding to it.
            InternalUseFaith(MaxFaith);
            IEnumerable<PersonObject> prophets = belivers.Where(believer => believer.IsHero);
            // The return value is treated as the amount the heroes could not absorb.
            amount = MathHelper.SplitIntoSources(prophets, HasLackOfFaith, ForceAddFaith, amount);
            if (amount > 0)
            {
                IEnumerable<PersonObject> people = belivers.Where(believer => !believer.IsHero);
                if (isSkirmish)
                {
                    amount = MathHelper.SplitIntoSources(people, HasLackOfFaith, ForceAddFaith, amount);
                }
                else
                {
                    amount = MathHelper.SplitIntoSources(people, HasLackOfHalfFaith, ForceAddHalfFaith, amount);
                }
                
            }

            amount = AddFaithToTemples(amount);
            if (isSkirmish && amount > 0)
            {
                var temple = temples.FirstOrDefault(temple => temple.Level == OnMapObject.ELevel.First);
                if (temple != null)
                {
                    BuildingTypeDescriptor descriptor =
                        GameFlowController.i.PrefabsManager.onMapObjectDescriptors.buildingDescriptors.Temple;
                    SetEnoughLevel(amount, descriptor, temple);
                    AddFaithToTemples(amount);
                }
            }

            UpdateFaith();
        }

        /// <summary>
        /// Example: a unit with a maximum of 10 holding 4 returns true; one holding 5 returns
        /// false, since 5 is not below 5.
        /// </summary>
        private bool HasLackOfHalfFaith(PersonObject unit)
        {
            return unit.ContainingFaith < unit.MaxContainingFaith * 0.5f;
        }

        private int ForceAddHalfFaith(PersonObject unit, int value)
        {
            return unit.ForceAddHalfFaith(value);
        }

        private void UnlockTechnologies(List<ActionBase.PossibleActions> technologies)
        {
            foreach (ActionBase.PossibleActions technology in technologies)
            {
                UnlockTechnology(technology);
            }
        }

        /// <summary>
        /// The counter rises on every call, even when the technology was already unlocked. For the
        /// local faction, the selected squad and the advanced button are refreshed.
        /// </summary>
        public void UnlockTechnologyFromAction(ActionBase.PossibleActions unlockingActionType)
        {
            UnlockTechnology(unlockingActionType);

            _unlockedTechnologiesFromAction++;
            if (IsLocalPlayerFaction)
            {
                player.SelectedSquad.ForceUpdateSquad();
                CGC.i.PersonPanelControl.ForceUpdateAdvancedButton();
            }
        }

        /// <summary>
        /// The event fires before the list is updated, so a handler that calls IsTechnologyUnlocked
        /// still sees false for this technology. Analytics are logged only for the local faction.
        /// </summary>
        internal void UnlockTechnology(ActionBase.PossibleActions actionType)
        {
            if (!IsTechnologyUnlocked(actionType))
            {
                if (OnTechnologyUnlocked != null)
                {
                    OnTechnologyUnlocked.Invoke(actionType);
                }

                _unlockedTechnologies.Add(actionType);
                if (IsLocalPlayerFaction)
                {
                    RentaTroManager.instance.analyticsManager
                        .DoLog("TechnologyUnlocked", actionType.ToString(), 0);
                }
            }
        }

        internal bool IsTechnologyUnlocked(ActionBase.PossibleActions actionType)
        {
            return _unlockedTechnologies.Contains(actionType);
        }

        internal bool OwnsBuildingUnlockingTechnology(ActionBase.PossibleActions? actionType)
        {
            // A null action never counts as owned.
            return actionType.HasValue && OwnsBuildingUnlockingTechnology(actionType.Value);
        }
        
        internal bool OwnsBuildingUnlockingTechnology(ActionBase.PossibleActions actionType)
        {
            bool owns = false;
            foreach (Building building in buildings)
            {
                if (building.IsUnlockingTechnology(actionType))
                {
                    owns = true;
                    break;
                }
            }
            return owns;
        }

        /// <summary>
        /// Defaults to true. Only when some building type can unlock the unit's action does owning
        /// such a building decide the answer. Example: a unit whose action no building unlocks
        /// always gives true.
        /// </summary>
        internal bool OwnsBuildingUnlockingUnit(EPersonType personType)
        {
            var owns = true;
            var descriptors = GameFlowController.i.PrefabsManager;

            var actionUnlockingUnit = descriptors.actionDescriptors.ActionUnlockingUnit(personType);
            var buildingDescriptors = descriptors.onMapObjectDescriptors.buildingDescriptors;
            if (buildingDescriptors.IsAnyUnlockingTechnology(actionUnlockingUnit))
            {
                owns = OwnsBuildingUnlockingTechnology(actionUnlockingUnit);
            }

            return owns;
        }

        /// <summary>
        /// Counts fighters and flags null entries. Cleanup waits until after the loop, so removing
        /// items cannot shift the indices being walked.
        /// </summary>
        public void CalculateStats()
        {
            var needCleaning = false;

            FightingUnits = 0;
            for (int i = 0; i < belivers.Count; i++)
            {
                PersonObject personObject = belivers[i];
                if (personObject == null)
                {
                    needCleaning = true;
                    continue;
                }

                if (typesOfFighters.Contains(personObject.PersonType))
                {
                    FightingUnits++;
                }
            }

            if (needCleaning)
            {
                CleanBelievers();
            }
        }

        /// <summary>
        /// The local player gets the player textures and any other non-neutral player gets the
        /// enemy set. The neutral player, or a size outside the four cases, yields null.
        /// </summary>
        public Texture GetBillboardTexture(BillboardInterpolator.BillboardSize size)
        {
            if (player == CGC.i.PlayersControler.localPlayer)
            {
                switch (size)
                {
                    case BillboardInterpolator.BillboardSize.Small:
                        return billboardTexturePlayerSmall;
                    case BillboardInterpolator.BillboardSize.Vertical:
                        return billboardTexturePlayerVertical;
                    case BillboardInterpolator.BillboardSize.Horizontal:
                        return billboardTexturePlayerHorizontal;
                    case BillboardInterpolator.BillboardSize.Square:
                        return billboardTexturePlayerSquare;
                }
            }

            if (player != NeutralCult().player)
            {
                switch (size)
                {
                    case BillboardInterpolator.BillboardSize.Small:
                        return billboardTextureEnemySmall;
                    case BillboardInterpolator.BillboardSize.Vertical:
                        return billboardTextureEnemyVertical;
                    case BillboardInterpolator.BillboardSize.Horizontal:
                        return billboardTextureEnemyHorizontal;
                    case BillboardInterpolator.BillboardSize.Square:
                        return billboardTextureEnemySquare;
                }
            }

            return null;
        }

        public void ChangeAllBillboards()
        {
            // Buildings of the neutral cult keep their billboards unchanged.
            if (this == NeutralCult())
            {
                return;
            }

            foreach (Building building in buildings)
            {
                foreach (BillboardInterpolator billboard in building.colorAdjustableObjects)
                {
                    billboard.ActualizePlayersTextures(this);
                }
            }
        }
        public void UpdateDogmaModifiers()
        {
            foreach (PersonObject believer in belivers)
            {
                believer.AddModifiersFromDogmas();
            }
        }

        #region Temples

        /// <summary>
        /// Subscribes to level-ups before recomputing, so later upgrades also refresh max faith and
        /// raise OnBuildingUpgraded.
        /// </summary>
        internal void AddTemple(Temple temple)
        {
            temples.Add(temple);
            temple.RegisterOnLevelUp(MaxFaithChanged);
            temple.RegisterOnLevelUp(BuildingUpgraded);
            MaxFaithChanged(temple);
        }

        /// <summary>
        /// Recomputes desired prayers as the sum of maxAttachedPeople over all temples, then
        /// recomputes max faith; the argument is ignored. cultObject is told with a zero difference
        /// because stored faith did not change.
        /// </summary>
        private void MaxFaithChanged(OnMapObject changedTemple)
        {
            _desiredPrayersCount = 0;
            foreach (Temple temple in temples)
            {
                _desiredPrayersCount += temple.maxAttachedPeople;
            }

            RecalculateMaxFaith();
            cultObject.FaithChanged(0);
        }

        /// <summary>
        /// Unsubscribes before removing, so a later level-up of a lost temple no longer touches
        /// this cult. The recompute then leaves that temple out.
        /// </summary>
        internal void RemoveTemple(Temple temple)
        {
            temple.UnregisterOnLevelUp(MaxFaithChanged);
            temple.UnregisterOnLevelUp(BuildingUpgraded);
            temples.Remove(temple);
            MaxFaithChanged(temple);
        }

        #endregion

        #region Mines

        internal void AddMine(Mine mine)
        {
            mines.Add(mine);
            mine.RegisterOnLevelUp(RecalculateMaxMoney);
            mine.RegisterOnLevelUp(BuildingUpgraded);
            RecalculateMaxMoney(mine);
        }

        private void BuildingUpgraded(OnMapObject onMapObject)
        {
            if (OnBuildingUpgraded != null)
            {
                OnBuildingUpgraded.Invoke(onMapObject);
            }
        }
        
        /// <summary>
        /// Max money is the pocket cap plus each mine's MaxResourceCap, and desired miners is the
        /// sum of the mines' maxAttachedPeople. Example: a cap of 100 and two mines of 200 give
        /// 500. UpdateMoney then publishes the total again.
        /// </summary>
        internal void RecalculateMaxMoney(OnMapObject onMapObject = null)
        {
            int maxMoney = EconomyParameters.baseCryptoCap;
            _desiredMinersCount = 0;
            foreach (Mine mine in mines)
            {
                maxMoney += mine.MaxResourceCap;
                _desiredMinersCount += mine.maxAttachedPeople;
            }

            MaxMoney = maxMoney;
            UpdateMoney();
        }

        internal void RemoveMine(Mine mine)
        {
            mine.UnregisterOnLevelUp(RecalculateMaxMoney);
            mine.UnregisterOnLevelUp(BuildingUpgraded);
            mines.Remove(mine);
            RecalculateMaxMoney(mine);
        }

        #endregion

        #region People

        /// <summary>
        /// Adds the unit to the main list, and to the population list when it counts, then checks
        /// the limit for its sound and achievement effects. It then notifies cultObject, subscribes
        /// to the unit's death and updates the type lists and max faith.
        /// </summary>
        internal void AddBeliever(PersonObject personObject)
        {
            belivers.Add(personObject);
            if (personObject.ShouldCountInPopulation)
            {
                populationIncludedUnits.Add(personObject);
            }
            CheckBelieversLimit();
            cultObject.OnPopulationChanged(Population, PersonsLimit);
            personObject.RegisterOnDeath(IncrementUnitsLostCounter);
            AddToBelieversTypeList(personObject);
            RecalculateMaxFaith();

            if (personObject.PersonType == EPersonType.ModelCitizen)
            {
                _convertedCitizens.Increment();
            }
        }

        /// <summary>
        /// Incremented by RemoveBeliever when the removed unit is still alive, that is, it left
        /// without dying.
        /// </summary>
        public int unitsLostToConversion;

        private void IncrementUnitsLostCounter(OnMapObject deadUnit)
        {
            player.IncrementUnitsLostCounter();
        }

        /// <summary>
        /// Unsubscribing the death handler keeps a unit that left for another cult from adding to
        /// this player's losses when it dies later.
        /// </summary>
        internal void RemoveBeliever(PersonObject personObject)
        {
            if (!personObject.IsDead())
            {
                unitsLostToConversion++;
            }
            belivers.Remove(personObject);
            if (personObject.ShouldCountInPopulation)
            {
                populationIncludedUnits.Remove(personObject);
            }
            cultObject.OnPopulationChanged(Population, PersonsLimit);
            personObject.UnregisterOnDeath(IncrementUnitsLostCounter);
            RemoveFromBelieversTypeList(personObject);
            RecalculateMaxFaith();
        }

        /// <summary>
        /// Remove invalid units from belivers list,
        /// </summary>
        private void CleanBelievers()
        {
            belivers.RemoveAll(x => x == null);
        }
        
        #endregion

        #region Money
        
        /// <summary>
        /// Fills the pocket up to the cap and sends only the overflow to the mines. Example: with a
        /// cap of 100, a pocket of 80 and an amount of 50, the pocket becomes 100 after absorbing
        /// 20, so 30 goes to the mines. A negative amount lowers the pocket and sends nothing to
        /// the mines.
        /// </summary>
        public void AddMoney(int amount)
        {
            var oldMoney = _cultPocketMoney;
            _cultPocketMoney = Mathf.Min(EconomyParameters.baseCryptoCap, _cultPocketMoney + amount);
            var moneyForMines = amount - (_cultPocketMoney - oldMoney);
            if (moneyForMines > 0)
            {
                DistributeOverMines(moneyForMines);
            }

            UpdateMoney();
        }

        private void DistributeOverMines(int amount)
        {
            // Works on a copy of the mines list.
            List<Mine> mines = new List<Mine>(this.mines);
            MathHelper.SplitIntoSources(mines, CanStoreMoreResources, AddResources, amount);
        }

        private bool CanStoreMoreResources(ResourceBuilding mine)
        {
            return mine.CanStoreMoreResources;
        }

        private int AddResources(ResourceBuilding mine, int amount)
        {
            return mine.AddResources(amount);
        }

        /// <summary>
        /// Always reports the difference, even when it is zero, unlike UpdateFaith, which skips
        /// zero.
        /// </summary>
        internal void UpdateMoney()
        {
            var oldMoney = _money;
            _money = _cultPocketMoney;
            foreach (Mine mine in mines)
            {
                _money += mine.Resources;
            }

            var diff = _money - oldMoney;
            cultObject.MoneyChanged(diff);
        }

        /// <summary>
        /// The mines are drained first, and whatever they could not cover is taken from the pocket.
        /// Example: with mines holding 30 and an amount of 50, 20 comes from the pocket.
        /// </summary>
        public void UseMoney(int amount)
        {
            var useFromMines = TakeFromMines(amount);
            _cultPocketMoney -= useFromMines;
            UpdateMoney();
        }

        private int TakeFromMines(int amount)
        {
            List<Mine> mines = new List<Mine>(this.mines);
            return MathHelper.SplitIntoSources(mines, HasResources, UseResources, amount);
        }

        private bool HasResources(ResourceBuilding arg)
        {
            return arg.HasResources;
        }

        private int UseResources(ResourceBuilding mine, int amount)
        {
            return mine.UseResources(amount);
        }

        /// <summary>
        /// Unlike AddMoney, the overflow is returned to the caller instead of going to the mines,
        /// and no update is published. Example: with a cap of 100, a pocket of 80 and an amount of
        /// 50, it returns 30.
        /// </summary>
        internal int AddMoneyToCultPocket(int amount)
        {
            var sumMoney = _cultPocketMoney + amount;
            _cultPocketMoney = Mathf.Min(sumMoney, EconomyParameters.baseCryptoCap);
            return Mathf.Max(0, sumMoney - EconomyParameters.baseCryptoCap);
        }

        #endregion
        
        #region Units

        internal void UpdateConvertedCitizens()
        {
            _convertedCitizens.Update();
        }

        #endregion
        
        #region Faith

        /// <summary>
        /// Sums temple resources and every believer's ContainingFaith, without the ally-sector
        /// filter that adding faith uses.
        /// </summary>
        private int RecalculateFaith()
        {
            var faith = 0;
            faith += TemplesFaith();
            foreach (PersonObject believer in belivers)
            {
                faith += believer.ContainingFaith;
            }

            return faith;
        }

        private int TemplesFaith()
        {
            int amount = 0;
            foreach (Temple temple in temples)
            {
                amount += temple.Resources;
            }

            return amount;
        }

        /// <summary>
        /// Temples take faith first, then believers, and whatever neither can hold is dropped.
        /// </summary>
        internal void AddFaith(int amount)
        {
            amount = AddFaithToTemples(amount);
            AddFaithToBelievers(amount);
            UpdateFaith();
        }

        /// <summary>
        /// Only believers on an ally sector receive faith, and those not converting are served
        /// before those being converted. maxFaithPerBeliever caps what each one gets and defaults
        /// to no limit.
        /// </summary>
        private int AddFaithToBelievers(int faith, int maxFaithPerBeliever = Int32.MaxValue)
        {
            IEnumerable<PersonObject> onAllySectorBelievers = belivers.Where(believer => believer.IsOnAllySector);
            if (faith > 0)
            {
                IEnumerable<PersonObject> notConverting = onAllySectorBelievers.Where(unit => !unit.IsDuringConverting);
                faith = AddFaithToBelievers(notConverting, faith, maxFaithPerBeliever);
                if (faith > 0)
                {
                    IEnumerable<PersonObject> converting = onAllySectorBelievers.Where(unit => unit.IsDuringConverting);
                    faith = AddFaithToBelievers(converting, faith, maxFaithPerBeliever);
                }
            }

            return faith;
        }

        /// <summary>
        /// Publishes only non-zero changes.
        /// </summary>
        internal void UpdateFaith()
        {
            var previous = _faith;
            _faith = RecalculateFaith();
            var diff = _faith - previous;
            if (diff != 0)
            {
                cultObject.FaithChanged(diff);
            }
        }

        private int AddFaithToTemples(int amount)
        {
            var temples = new List<Temple>(this.temples);
            return MathHelper.SplitIntoSources(temples, CanStoreMoreResources, AddResources, amount);
        }

        private int AddFaithToBelievers(IEnumerable<PersonObject> believers, int amount,
            int maxPerUnit = Int32.MaxValue)
        {
            return MathHelper.SplitIntoSources(believers, HasLackOfFaith, ForceAddFaith, amount, maxPerUnit);
        }

        private bool HasLackOfFaith(PersonObject believer)
        {
            return believer.HasLackOfFaith;
        }

        private int ForceAddFaith(PersonObject believer, int amount)
        {
            return believer.ForceAddFaith(amount);
        }

        internal void UseFaith(int amount)
        {
            InternalUseFaith(amount);
            UpdateFaith();
        }

        /// <summary>
        /// Faith is withdrawn in order from temples, then believers not converting, then those
        /// being converted. Whatever none of them can cover is ignored.
        /// </summary>
        private void InternalUseFaith(int amount)
        {
            amount = UseTemplesFaith(amount);
            if (amount > 0)
            {
                amount = UseBelieversFaith(false, amount);
                if (amount > 0)
                {
                    UseBelieversFaith(true, amount);
                }
            }
        }

        private int UseTemplesFaith(int amount)
        {
            var temples = new List<Temple>(this.temples);
            return MathHelper.SplitIntoSources(temples, HasResources, UseResources, amount);
        }

        private int UseBelieversFaith(bool beingConverted, int amount)
        {
            // Selects believers whose converting state matches the flag.
            IEnumerable<PersonObject> believers = belivers.Where(unit => unit.IsDuringConverting == beingConverted);
            return MathHelper.SplitIntoSources(believers, HasFaith, ForceUseFaith, amount);
        }
        
        private bool HasFaith(PersonObject believer)
        {
            return believer.HasFaith;
        }

        private int ForceUseFaith(PersonObject believer, int amount)
        {
            return believer.ForceUseFaith(amount);
        }

        /// <summary>
        /// Moves temple faith to eligible believers. The per-unit share is the sum of FaithPerUnit
        /// over all temples, and the amount handed out is that share times the believer count,
        /// capped by the stored temple faith. Example: shares of 2 and 3 give 5, so four believers
        /// want 20; with 12 stored, 12 is handed out at up to 5 each.
        /// </summary>
        internal void FaithRelease()
        {
            var templesFaith = TemplesFaith();
            if (templesFaith > 0)
            {
                var faithPerUnit = 0;
                foreach (Temple temple in temples)
                {
                    faithPerUnit += temple.FaithPerUnit;
                }

                // The snapshots are taken before withdrawal, so each temple can later compare
                // against its old resources.
                var faithReleaseTemples = temples.Select(temple => new FaithReleaseTemple(temple)).ToArray();

                var believersList = FindProperFaithReleaseBelievers().ToList();
                var desiredFaith = faithPerUnit * believersList.Count();
                var availableFaith = Mathf.Min(desiredFaith, templesFaith);
                if (availableFaith > 0)
                {
                    UseTemplesFaith(desiredFaith);
                    // Each believer receives at most faithPerUnit.
                    var faithNotAbsorbed = AddFaithToBelievers(believersList, availableFaith, faithPerUnit);
                    if (faithNotAbsorbed > 0)
                    {
                        // This hands back to the temples only the part the believers did not
                        // absorb.
                        AddFaithToTemples(faithNotAbsorbed);
                    }

                    SpawnFaithReleaseParticles(believersList, availableFaith, faithReleaseTemples);
                }
            }
        }

        private IEnumerable<PersonObject> FindProperFaithReleaseBelievers()
        {
            // Eligible believers are alive, on an ally sector, not converting and lacking faith.
            return belivers.Where(unit => !unit.IsDead() &&
                                          unit.IsOnAllySector &&
                                          !unit.IsDuringConverting &&
                                          unit.HasLackOfFaith);
        }

        /// <summary>
        /// Particles play for at most believers.Count believers, counting down from the highest
        /// index. A temple spawns a release particle only if its resources dropped since the
        /// snapshot.
        /// </summary>
        private void SpawnFaithReleaseParticles(IReadOnlyList<PersonObject> believers, int faith,
            IEnumerable<FaithReleaseTemple> faithReleaseTemples)
        {
            var maxIndex = Mathf.Min(faith, believers.Count - 1);
            for (int i = maxIndex; i >= 0; i--)
            {
                PersonObject believer = believers[i];
                believer.EffectsHandler.SpawnAndDespawnFaithIntakeParticles();
            }

            foreach (FaithReleaseTemple releaseTemple in faithReleaseTemples)
            {
                releaseTemple.TrySpawnReleaseParticle();
            }
        }

        /// <summary>
        /// Remembers a temple's resources at construction time.
        /// </summary>
        private class FaithReleaseTemple
        {
            private readonly int oldFaith;

            public FaithReleaseTemple(Temple temple)
            {
                Temple = temple;
                oldFaith = temple.Resources;
            }

            private Temple Temple { get; }

            internal void TrySpawnReleaseParticle()
            {
                if (Temple.Resources < oldFaith)
                {
                    Temple.SpawnReleaseParticle();
                }
            }
        }

        #endregion

        #region Dogmas

        /// <summary>
        /// Each of three creeds forbids a fixed set of actions, and any other creed forbids none.
        /// </summary>
        public bool IsHeresy(ActionBase.PossibleActions actionType)
        {
            if (creed == Dogma.PossibleDogmas.lightBringers)
            {
                if (actionType == ActionBase.PossibleActions.BoilingBloodAction ||
                    actionType == ActionBase.PossibleActions.InsanityAction ||
                    actionType == ActionBase.PossibleActions.SacrificeNormalAction)
                {
                    return true;
                }
            }

            if (creed == Dogma.PossibleDogmas.hands)
            {
                if (actionType == ActionBase.PossibleActions.MercyAction ||
                    actionType == ActionBase.PossibleActions.GroupFuryAction)
                {
                    return true;
                }
            }

            if (creed == Dogma.PossibleDogmas.serpents)
            {
                if (actionType == ActionBase.PossibleActions.ProphetAuraAction ||
                    actionType == ActionBase.PossibleActions.GodsRayAction)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The lightBringers creed forbids combat dogmas, hands forbids faith dogmas and serpents
        /// forbids prophet dogmas.
        /// </summary>
        public bool IsHeresy(Dogma.PossibleDogmas dogmaType)
        {
            if (creed == Dogma.PossibleDogmas.lightBringers)
            {
                return Dogma.IsCombatDogma(dogmaType);
            }

            if (creed == Dogma.PossibleDogmas.hands)
            {
                return Dogma.IsFaithDogma(dogmaType);
            }

            if (creed == Dogma.PossibleDogmas.serpents)
            {
                return Dogma.IsProphetDogma(dogmaType);
            }

            return false;
        }

        /// <summary>
        /// Each of the three creeds accepts exactly the two dogma categories it does not forbid in
        /// IsHeresy, and any other creed accepts none.
        /// </summary>
        public bool IsCorrectDogma(Dogma.PossibleDogmas dogmaType)
        {
            if (creed == Dogma.PossibleDogmas.lightBringers)
            {
                return Dogma.IsFaithDogma(dogmaType) || Dogma.IsProphetDogma(dogmaType);
            }

            if (creed == Dogma.PossibleDogmas.hands)
            {
                return Dogma.IsCombatDogma(dogmaType) || Dogma.IsProphetDogma(dogmaType);
            }

            if (creed == Dogma.PossibleDogmas.serpents)
            {
                return Dogma.IsCombatDogma(dogmaType) || Dogma.IsFaithDogma(dogmaType);
            }

            return false;
        }

        #endregion

        internal void Attacked(OnMapObject onMapObject)
        {
            _attackedOnMapObjects.Attacked(onMapObject);
        }

        internal OnMapObject GetNextAttackedOnMapObject()
        {
            return _attackedOnMapObjects.GetNextAttackedOnMapObject();
        }

        /// <summary>
        /// Keys are prefixed with SavingID, so it must be set and must equal the value used when
        /// loading. The count is written first, then each technology as its integer value under an
        /// indexed key.
        /// </summary>
        public void Save(ES3File writer)
        {
            writer.Save(string.Format("{0}_unlockedTechnologiescount", SavingID), _unlockedTechnologies.Count);
            for (int i = 0; i < _unlockedTechnologies.Count; i++)
            {
                writer.Save(string.Format("{0}_unlockedTechnologiesID{1}", SavingID, i), (int) _unlockedTechnologies[i]);
            }

            SaveGameManager.Instance.SavePrimitiveData(writer, this);
        }

        /// <summary>
        /// Mirrors Save: reads the count, then casts each indexed integer back to the enum,
        /// replacing the whole list.
        /// </summary>
        public void Load(ES3File reader)
        {
            var technologiesCount = reader.Load<int>(string.Format("{0}_unlockedTechnologiescount", SavingID));
            _unlockedTechnologies = new List<ActionBase.PossibleActions>();
            for (int i = 0; i < technologiesCount; i++)
            {
                _unlockedTechnologies.Add(
                    (ActionBase.PossibleActions) reader.Load<int>(string.Format("{0}_unlockedTechnologiesID{1}",
                        SavingID, i)));
            }

            SaveGameManager.Instance.LoadPrimitiveData(reader, this);
        }

        public string SavingID { get; set; }
        public List<string> PrimitiveFields { get; }

        /// <summary>
        /// The change goes through cultObject's Money property, and stats are recorded only for the
        /// local faction.
        /// </summary>
        internal void SpendMoney(int amount)
        {
            cultObject.Money -= amount;
            if (IsLocalPlayerFaction)
            {
                AchievementsAndLeaderboardsManager.IncrementStats(EStats.MoneySpent, amount);
            }
        }

        internal void SpendFaith(int amount)
        {
            cultObject.Faith -= amount;
            if (IsLocalPlayerFaction)
            {
                AchievementsAndLeaderboardsManager.IncrementStats(EStats.FaithSpent, amount);
            }
        }

        /// <summary>
        /// Also adds to the player's crypto total that MoneyGain reads.
        /// </summary>
        internal void GatherMoney(int amount)
        {
            cultObject.Money += amount;
            if (IsLocalPlayerFaction)
            {
                AchievementsAndLeaderboardsManager.IncrementStats(EStats.MoneyGathered, amount);
            }

            player.IncrementCryptoCollected(amount);
        }

        internal void GatherFaith(int amount)
        {
            cultObject.Faith += amount;
            if (IsLocalPlayerFaction)
            {
                AchievementsAndLeaderboardsManager.IncrementStats(EStats.FaithGenerated, amount);
            }

            player.IncrementFaithCollected(amount);
        }

        /// <summary>
        /// Returns true while room remains; for example, a limit of 40 with a population of 40
        /// returns false. For the local faction, the voice line and achievement fire at most once
        /// per populationLimitReachedSound interval. Starting from MinValue lets the first trigger
        /// always pass.
        /// </summary>
        internal bool CheckBelieversLimit()
        {
            bool populationExceeded = Population >= PersonsLimit;
            if (populationExceeded && IsLocalPlayerFaction &&
                Time.time - _lastTimeBelieversLimitReached > TimePeriods.populationLimitReachedSound)
            {
                _lastTimeBelieversLimitReached = Time.time;
                AudioController.AudioVOUnitCap();
                AchievementsAndLeaderboardsManager.Unlock(EAchievement.ReachedPopulationLimit);
            }

            return !populationExceeded;
        }

        /// <summary>
        /// The event fires after the list changes, so handlers see the updated buildings list. The
        /// limit is then recomputed.
        /// </summary>
        public void RemoveBuilding(Building building)
        {
            buildings.Remove(building);
            if (OnBuildingLost != null)
            {
                OnBuildingLost.Invoke(building);
            }

            OnBuildingsCountChanged();
        }

        public void AddBuilding(Building building)
        {
            buildings.Add(building);
            if (OnBuildingCaptured != null)
            {
                OnBuildingCaptured.Invoke(building);
            }

            OnBuildingsCountChanged();
        }

        private void OnBuildingsCountChanged()
        {
            PersonsLimit = CalculatePersonsLimit();
            // The panel refresh is skipped until the network scene has launched.
            if (IsLocalPlayerFaction && CGC.i.NetworkSceneLauncher.gameLaunched)
            {
                CGC.i.PersonPanelControl.ForceUpdateAdvancedButton();
            }
        }

        public void OnDogmaStatusChanged()
        {
            PersonsLimit = CalculatePersonsLimit();
        }

        /// <summary>
        /// The limit is the base plus a per-building amount times buildings.Count, plus a boost
        /// when the prophet population dogma is unlocked. Example: a base of 20 and 5 per building
        /// give 40 for four buildings, or 50 with a boost of 10. It also passes the new limit to
        /// cultObject before returning.
        /// </summary>
        private int CalculatePersonsLimit()
        {
            int limit = GameFlowController.i.GameMechanicsParameters.personStatistics.baseCultLimit +
                        buildings.Count * GameFlowController.i.GameMechanicsParameters.personStatistics.buildingsUpgareLimit;
            if (player.DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.ProphetPopulationBuff))
            {
                limit += GameFlowController.i.GameMechanicsParameters.personStatistics.prophetsPopulationBoost;
            }
            cultObject.OnPopulationChanged(Population, limit);

            return limit;
        }

        public void AddToBelieversTypeList(PersonObject personObject)
        {
            // Throws if the type has no key, which includes WomanCitizen because
            // InitializeBelieversTypesList leaves it out.
            _believersTypes[personObject.PersonType].Add(personObject);
        }

        public void RemoveFromBelieversTypeList(PersonObject personObject)
        {
            _believersTypes[personObject.PersonType].Remove(personObject);
        }

        /// <summary>
        /// Adds one empty list for each EPersonType except WomanCitizen. Calling it again without
        /// clearing throws on duplicate keys, which RefreshBelieversTypes avoids by clearing first.
        /// </summary>
        public void InitializeBelieversTypesList()
        {
            int individuals = Enum.GetValues(typeof(EPersonType)).Length;
            for (int i = 0; i < individuals; i++)
            {
                var ePersonType = (EPersonType) Enum.GetValues(typeof(EPersonType)).GetValue(i);
                if (ePersonType != EPersonType.WomanCitizen)
                {
                    _believersTypes.Add(ePersonType, new List<PersonObject>());
                }
            }
        }

        public void RefreshBelieversTypes()
        {
            _believersTypes.Clear();
            InitializeBelieversTypesList();
            foreach (PersonObject personObject in belivers)
            {
                AddToBelieversTypeList(personObject);
            }
        }

        public List<PersonObject> GetListOfUnitsOfType(EPersonType unitType)
        {
            // Returns the live list, so a caller that changes it changes the cult's grouping.
            return _believersTypes[unitType];
        }

        public int GetCountOfUnitsOfType(EPersonType unitType)
        {
            return GetListOfUnitsOfType(unitType).Count;
        }

        //gives bool info about presence of building in the cult
        public bool HasBuildingOfType(BuildingTypeDescriptor.TypesOfBuildings desiredBuildingType)
        {
            // Mines and temples are answered from their own lists, and other types by scanning
            // buildings for a matching BuildingType.
            bool hasBuilding = false;

            switch (desiredBuildingType)
            {
                case BuildingTypeDescriptor.TypesOfBuildings.Mine:
                    hasBuilding = mines.Count > 0;
                    break;
                case BuildingTypeDescriptor.TypesOfBuildings.Temple:
                    hasBuilding = temples.Count > 0;
                    break;
                default:
                    hasBuilding = buildings.Any(building => building.BuildingType == desiredBuildingType);
                    break;
            }

            return hasBuilding;
        }

        public override string ToString()
        {
            // Needs player to be assigned.
            return $"{cultName} ({player.playerId})";
        }

        public void AddCheckpoint(Checkpoint checkpoint)
        {
            _checkpoints.Add(checkpoint);
        }

        public void RemoveCheckpoint(Checkpoint checkpoint)
        {
            _checkpoints.Remove(checkpoint);
        }

        public enum AvailableCults
        {
            Neutrals = 0,
            Divine_AI = 1,
            ChildrenOfFalin = 2,
            Legion = 3,
            LightBringers = 4,
            CultOfBlood = 5,
            CultOfFibbonaci = 6,
            Corporations = 7,
            ElionsOrganization = 8,
            TheOnes = 9
        }

        /// <summary>
        /// Raised by UnlockTechnology, BuildingUpgraded, RemoveBuilding and AddBuilding, each
        /// null-checked before invoking.
        /// </summary>
        public System.Action<ActionBase.PossibleActions> OnTechnologyUnlocked;
        public System.Action<OnMapObject> OnBuildingUpgraded;
        public System.Action<Building> OnBuildingLost;
        public System.Action<Building> OnBuildingCaptured;

        public UnityEngine.Sprite symbolSmall;
        [FormerlySerializedAs("popupPanelSymbol")] 
        public UnityEngine.Sprite symbolMedium;
        public UnityEngine.Sprite symbolBig;

        /// <summary>
        /// GetBillboardTexture picks this set for the local player and the enemy set below for
        /// other non-neutral players.
        /// </summary>
        public Texture billboardTexturePlayerSmall;
        public Texture billboardTexturePlayerVertical;
        public Texture billboardTexturePlayerHorizontal;
        public Texture billboardTexturePlayerSquare;

        public Texture billboardTextureEnemySmall;
        public Texture billboardTextureEnemyVertical;
        public Texture billboardTextureEnemyHorizontal;
        public Texture billboardTextureEnemySquare;

        #endregion

        #endregion
    }
}
