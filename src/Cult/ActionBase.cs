/*
 * Defines the abstract base for skills, each bound to one acting map object and one
 * PossibleActions value, with its costs, range, cooldown and effects copied from a descriptor
 * found through the prefabs manager. Lock, resource and cooldown checks combine into IsUsable,
 * IsUnlocked and IsReadyToBeUsed. TryToActivate registers a death callback, and TryToExecute
 * either orders the actor to walk toward the target or, on the server, runs Execute. Execute sends
 * the client action, charges resources, creates a cooldown, fires the executed and finished
 * callbacks, spawns particles and unlocks a glossary entry. Manager lookups and the button are
 * cached lazily on first non-null access, and save/load, indicator display and damage filtering
 * sit beside this flow.
 */
using Cult.AI;
using Cult.LevelBuilding;
using DG.Tweening;
using RentaTro.AchievementsAndLeaderboards;
using Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Cult 
{
    /// <summary>
    /// Save and Load below satisfy ISavable by passing this instance to the save game manager,
    /// primitive data first and map object references second.
    /// </summary>
    public abstract class ActionBase : ISavable
    {
        /// <summary>
        /// Values are explicit and have gaps. GetHashCode returns the number, and ActionFactory
        /// builds a class name from the member name, so renaming a member changes which class the
        /// factory looks for, and renumbering changes the hash.
        /// </summary>
        [Serializable]
        public enum PossibleActions
        {
            /// <summary>
            /// Implicitly 0, the first value.
            /// </summary>
            None,
            // starting Actions
            SacrificeNormalAction = 2,
            PromoteToPriestAction = 4,

            // second level actions
            PromoteToShooterAction = 17,
            HealAction = 18,

            // third level Actions
            InstantConvertAction = 23,
            AutoConvert = 26,
            PromoteToFighterAction = 28,
            PromoteToHackerAction = 29,
            PromoteToPrayerAction = 30,
            PromoteToPreacherAction = 31,
            PromoteToAgileFighter = 33,
            PromoteToTankFighter = 34,
            PromoteToBomberAction = 37,
            RunningBombAction = 38,
            PromoteToCrucifiedAction = 56,

            // new actions
            SmashHitAction = 58,
            AreaSmashHitAction = 59,

            // new actions 2016_05
            StandStillAction = 62,
            GroupHealAction = 63,
            GroupFuryAction = 64,
            AutoHeal = 66,
            AttackToPositionAction = 67,

            // new actions 2017
            SendPatrollingDroneAction = 72,
            AreaConvertAction = 73,

            // mid priority actions 2017
            SniperShootAction = 76,
            BerserkAction = 77,

            // mid priority actions 2018
            RetreatToHQAction = 83,
            PromoteToStealtherAction = 84,
            AssassinateAction = 85,

            // new actions 2018
            NanoCloakAction = 99,
            SetCyberdogAction = 100,
            CrucifiersWeaponChangeAction = 101,

            // mid priority actions 2018
            MercyAction = 103,
            ConvertToPositionAction = 107,
            PlaceTurretAction = 109,
            SetRallyPointAction = 110,
            GodsRayAction = 111,
            ToggleSiegeModeAction = 112,
            DestroyTurretAction = 113,
            AutoConvertProphet = 114,
            // mid priority actions 2019
            BoilingBloodAction = 115,
            InsanityAction = 116,
            ProphetAuraAction = 117,
            MachineConversionAction = 118,
            ShieldOfGodAction = 119,

            //Hero dogma skills
            UnlockMartyrPromotion = 120,
            UnlockConfessorPromotion = 121,
            UnlockAscendedOnePromotion = 122,

            //Hero skill unlocking
            UnlockAreaSmashHitAction = 123,
            UnlockAssassinateAction = 124,
            UnlockBerserkAction = 125,
            UnlockToggleSiegeModeAction = 126,
            UnlockMachineConversionAction = 127,
            UnlockPatrollingDroneAction = 128,
            UnlockPlaceTurretAction = 129,
            UnlockSetCyberdogAction = 130,
            UnlockShieldOfGodAction = 131,
            UnlockSniperShotAction = 132,

            // MOBILE EXPERIMENT: new Advanced Upgrade button actions
            OpenAdvancedUpgradesAction = 134,
            ExitAdvancedUpgradesAction = 135,
            SetSecondLevelMineAction = 136,
            SetThirdLevelMineAction = 137,
            SetSecondLevelTempleAction = 138,
            SetThirdLevelTempleAction = 139,
            ResurrectInClonesAction = 140,
            ResurrectInPeopleAction = 141,
            // new siege mode actions
            ChooseSiegeModeTargetAreaAction = 150,
            DiscardSiegeModeTargetAreaAction = 151,
            CancelUpgradeAction = 152
        }

        /// <summary>
        /// ComputeAutocastFactor picks enemies for Offensive and CrowdControl, allies for
        /// Supporting, and no candidates for Promote.
        /// </summary>
        public enum Type
        {
            Supporting,
            CrowdControl,
            Offensive,
            Promote
        }

        /// <summary>
        /// Read from the descriptor by ShouldDoDamageTo; a value not handled there yields no
        /// damage.
        /// </summary>
        public enum EDoesDamageTo
        {
            OnlyEnemies,
            EnemiesAndNeutrals,
            AllUnits,
            AllUnitsWithoutFlying
        }

        #region PrivateFields
        /// <summary>
        /// Multicast callback raised with this instance by OnActionFinished; filled through
        /// RegisterOnActionFinished.
        /// </summary>
        private Action<ActionBase> _onActionFinished;
        
        #endregion PrivateFields

        #region InternalFields

        /// <summary>
        /// The default is replaced from the descriptor during construction, although
        /// IsCastedByGroup reads the descriptor directly.
        /// </summary>
        internal bool shouldBeCastByGroup = true;

        internal PossibleActions actionType;
        internal Type purposeType;
        /// <summary>
        /// The constructor sets 0 for prophet actors; a level of 0 hides the autocast indicator
        /// when skill upgrading is on, and counts toward SkillNotUpgradedYet.
        /// </summary>
        internal int levelOfAction = 1;
        internal bool isEndingAfterTime = false;
        /// <summary>
        /// A nonzero duration makes IsCooldownActive look up a cooldown even when cooldownTime is
        /// 0.
        /// </summary>
        internal float durationTime = 0;
        /// <summary>
        /// Raw range: HaveToApproach, the line-of-sight check and SetSpellArea use this value,
        /// while the ActivationDistance property adds the actor's radius.
        /// </summary>
        internal float activationDistance = 0;
        internal float scaleOfAction = 0;
        internal float cooldownTime = 0;

        internal float powerOfAction = 0;

        /// <summary>
        /// moneyCost is spent whenever it is positive; faithCost is spent and refunded only while
        /// no faith percentage threshold is configured.
        /// </summary>
        internal int moneyCost = 0;
        internal int faithCost = 0;

        internal bool isInstantAction = false;
        internal bool useGroundPosition = false;
        /// <summary>
        /// Passed into each Cooldown built by CreateCooldown.
        /// </summary>
        internal bool shouldDoActionAfterDelay = false;

        /// <summary>
        /// Set in the constructor from the dogma descriptors; the two flags below are copied from
        /// the action descriptor.
        /// </summary>
        internal bool isUnlockedFromDogma;
        internal bool isUnlockedFromBuilding;
        internal bool isUnlockedByBuyingTechnology;

        /// <summary>
        /// When set and useGroundPosition is false, TargetOfActionPosition follows this object's
        /// position.
        /// </summary>
        internal OnMapObject targetOfAction;
        internal ActionDescriptor descriptor;

        internal float lastTimeAutoCasted;
        /// <summary>
        /// Receives durationTime in InitializeFromDescriptor.
        /// </summary>
        internal DurationTimer durationTimer = new DurationTimer();


        /// <summary>
        /// Backing field of AutoCastOn; write through the property so the button indicator and the
        /// AI order stay in step.
        /// </summary>
        protected bool _autoCastOn;
        /// <summary>
        /// When true, IsUsable ignores cooldowns and Execute creates its cooldown without
        /// activating it immediately.
        /// </summary>
        protected bool _activateCooldownManually = false;
        /// <summary>
        /// Ground target; Vector3.zero means no position target, because HasTarget treats a
        /// near-zero vector as unset.
        /// </summary>
        private Vector3 _targetOfActionPosition = Vector3.zero;
        /// <summary>
        /// Written by SetActorPositionInSquad for use by derived actions.
        /// </summary>
        protected Vector3 _actorPositionInSquad;

        protected OnMapObject _actingOnMapObject;
        /// <summary>
        /// Kept unchanged when the descriptor has no upgradeStatistics.
        /// </summary>
        protected Statistics _upgradingStats;
        /// <summary>
        /// Assigned only when isUnlockedFromDogma is true; IsDogmaUnlocked reads it only in that
        /// case.
        /// </summary>
        protected Dogma _unlockingDogma;

        // state
        private PoolManager _poolManager;
        private GameMechanicsParameters.GameMechanics _gameMechanics;

        internal GameObject objectToInstantiate;

        /// <summary>
        /// Spawn point of the on-destroy particle in ShowEffect.
        /// </summary>
        internal Vector3 areaEffectPosition;

        /// <summary>
        /// Indicator shown by SetIndicatorsVisibility; the hover state below is shown by
        /// OnButtonHoverActionArea.
        /// </summary>
        protected SkillIndicatorsManager.EIndicatorType _indicatorType;
        protected SkillIndicatorsManager.EIndicatorType _indicatorHoverState;

        private CultButton _button;
        /// <summary>
        /// A timer whose currentTime is not 0 makes CheckResources fail and makes
        /// ActualizePlayerResources skip charging.
        /// </summary>
        private UpgradeTimer _timer;

        private GameObject _particleOnDestroy;
        private MapSettings _mapSettings;
        private PrefabsManager _prefabsManager;

        /// <summary>
        /// When true, HaveToApproach returns false, so TryToExecute executes regardless of distance
        /// or line of sight.
        /// </summary>
        protected bool _blockApproaching;
        private Player _localPlayer;
        private PersonObject _actingPersonObject;
        private DogmaManager _dogmaManager;
        private GameMechanicsParameters.EconomyParameters _economyParameters;
        private AchievementsAndLeaderboardsManager _achievementsAndLeaderboardsManager;

        /// <summary>
        /// Set true by CreateCooldown; setting it false also clears MyCooldown.
        /// </summary>
        private bool _isOnCooldown;
        private Cooldown _myCooldown;
        private UnityAction _onActionExecuted;

        #endregion InternalFields

        /// <summary>
        /// Threshold mode is on whenever the descriptor's percentage is nonzero; it replaces the
        /// flat faith check and flat faith charging.
        /// </summary>
        private bool _usesFaithPercentageThreshold;
        private int _faithPercentageThreshold;

        /// <summary>
        /// Passed to the indicators manager so particles appear only on units whose identity the
        /// local player knows.
        /// </summary>
        protected System.Predicate<PersonObject> _shouldShowParticles = (PersonObject unit) => { return unit.HasKnownIdentityForLocalPlayer; };

        /// <summary>
        /// Leaves descriptor and actor unset; members that read either need them assigned before
        /// use.
        /// </summary>
        public ActionBase() { }

        /// <summary>
        /// Order matters: the actor must be set before the dogma lookup, which reaches it through
        /// its cult's player, and actionType before InitializeFromDescriptor, which finds the
        /// descriptor by this instance.
        /// </summary>
        public ActionBase(OnMapObject actingOnMapObject, PossibleActions actionType, int cost = 0, float activationDistance = 0)
        {
            ActingOnMapObject = actingOnMapObject;
            this.actionType = actionType;
            isUnlockedFromDogma = PrefabsManager.dogmaDescriptors.IsUnlockingAction(actionType);
            if (isUnlockedFromDogma)
            {
                _unlockingDogma = ActingOnMapObject.Cult.player.DogmaManager.ActionUnlockingDogma(actionType);
            }
            InitializeFromDescriptor();

            // These reads rely on InitializeFromDescriptor having found a descriptor.
            isUnlockedFromBuilding = descriptor.IsUnlockedFromBuilding;
            isUnlockedByBuyingTechnology = descriptor.IsUnlockedByBuyingTechnology;

            // Befehlshaber ignoriert im Interface immer speziell Level 1
            if (ActingOnMapObject is PersonObject && (ActingOnMapObject as PersonObject).IsProphet)
                levelOfAction = 0;
        }

        #region Properties

        #region PersonRelatedProperties

        /// <summary>
        /// cached value for medium calculations
        /// </summary>
        internal float ActivationDistance
        {
            set { activationDistance = value; }
            // Adds the acting person's radius, e.g. a raw distance of 5 and a radius of 0.5 give
            // 5.5.
            get { return activationDistance + ActingPersonObject.radius; }
        }

        /// <summary>
        /// the command center-Object
        /// </summary>
        internal OnMapObject ActingOnMapObject
        {
            set { _actingOnMapObject = value; }
            get { return _actingOnMapObject; }
        }

        protected MapObject ActingMapObject
        {
            get { return ActingOnMapObject.MapObject; }
        }

        protected PersonObject ActingPersonObject
        {
            // The cast result is cached; when the actor is not a PersonObject it stays null and
            // the cast repeats on every access.
            get
            {
                if (_actingPersonObject == null)
                    _actingPersonObject = ActingOnMapObject as PersonObject;
                return _actingPersonObject;
            }
        }
        #endregion PersonRelatedProperties

        internal bool IsUsable
        {
            // Reading this calls CheckResources, which can play not-enough animations and voice
            // lines for the local player, so polling it is not silent.
            get { return (_activateCooldownManually || !IsCooldownActive()) && CheckResources(); }
        }

        internal bool IsUnlocked
        {
            get { return !IsLocked; }
        }

        internal bool IsLocked
        {
            // Cheats can lift the default lock here, but IsReadyToBeUsed also checks
            // IsLockedByDefault directly, so cheats do not make an action ready.
            get { return IsLockedByDefault && !CheatsUnlocked; }
        }

        protected virtual bool IsLockedByDefault
        {
            // Any one of cutscene, descriptor switch-off, missing dogma or missing technology
            // locks the action.
            get { return CutsceneController.instance.duringCutscene || descriptor.shouldBeTurnedOff || DogmaNotUnlockedYet || TechnologyNotUnlockedYet; }
        }

        internal virtual bool IsSelected { get; private set; }

        private bool SkillNotUpgradedYet
        {
            // True only with skill upgrading on, level 0 and at least one nonzero cost.
            get { return GameMechanics.skillUpgrading && levelOfAction == 0 && (faithCost > 0 || moneyCost > 0); }
        }

        private bool DogmaNotUnlockedYet
        {
            get { return !IsDogmaUnlocked; }
        }

        protected DogmaManager DogmaManager
        {
            get
            {
                if (_dogmaManager == null)
                    _dogmaManager = ActingOnMapObject.Cult.player.DogmaManager;
                return _dogmaManager;
            }
        }

        private bool IsDogmaUnlocked
        {
            get
            {
                // Short-circuits before touching _unlockingDogma, which is unset for actions not
                // unlocked by dogma.
                return  !isUnlockedFromDogma || DogmaManager.IsDogmaUnlocked(_unlockingDogma.dogmaType);
            }
        }

        private bool TechnologyNotUnlockedYet
        {
            get
            {
                // Heroes are never blocked here; other actors need both the building condition and
                // the technology condition.
                return !ActingOnMapObject.IsHero && (!IsBuildingConquered || !IsTechnologyUnlocked);
            }
        }

        private bool IsBuildingConquered
        {
            get { return !isUnlockedFromBuilding || ActingOnMapObject.Cult.OwnsBuildingUnlockingTechnology(actionType); }
        }

        private bool IsTechnologyUnlocked
        {
            get { return !isUnlockedByBuyingTechnology || ActingOnMapObject.Cult.IsTechnologyUnlocked(actionType); }
        }

        private bool CheatsUnlocked
        {
            get
            {
                Player player_ = ActingOnMapObject.Cult.player;
                // Network players use the all-skills cheat; any other player uses the AI unlock
                // flag, unless the map gives the AI full control.
                return (player_ is NetworkPlayer) ? GameMechanics.playerHasUnlockedAllSkillsAndRemoveCooldowns : (GameMechanics.AiHasUnlockedSkills && !CGC.i.mapSettings.aiHasFullControll);
            }
        }

        /// <summary>
        /// when autocast is turned off we call x.AIOrder = Default to refresh daemon behaviour.
        /// </summary>
        internal bool AutoCastOn
        {
            get { return _autoCastOn; }
            set
            {
                // Acts only on a real change, so setting the same value twice does not reissue the
                // AI order.
                if (_autoCastOn != value)
                {
                    //we don't show Auto Indicator on lv0 actions
                    if (levelOfAction > 0 || !GameMechanics.skillUpgrading)
                    {
                        if (Button != null && Button.autoCastActive != null) Button.autoCastActive.SetActive(value);
                    }
                    _autoCastOn = value;
                    PersonObject personObject = ActingOnMapObject as PersonObject;
                    if (personObject != null)
                        personObject.AIOrder = value ? OrderType.AutoCastOn : OrderType.Default;
                }
            }
        }

        internal Vector3 TargetOfActionPosition
        {
            // With an object target and useGroundPosition off, the stored ground value is ignored
            // until the object is cleared.
            get { return targetOfAction != null && !useGroundPosition ? targetOfAction.Position : _targetOfActionPosition; }
            set { _targetOfActionPosition = value; }
        }

        protected bool IsProphetAlive
        {
            get { return !IsProphetDead; }
        }

        protected bool IsProphetDead
        {
            // Throws if the actor has no MyProphet; callers use it only where a prophet is
            // expected.
            get { return ActingOnMapObject.MyProphet.IsDead(); }
        }

        protected PoolManager PoolManager
        {
            get
            {
                // Like the other lazy lookups below, the value is cached once found; a null result
                // is looked up again on the next access.
                if (_poolManager == null)
                    _poolManager = CGC.i.poolManager;
                return _poolManager;
            }
        }

        protected GameMechanicsParameters.GameMechanics GameMechanics
        {
            get
            {
                if (_gameMechanics == null)
                    _gameMechanics = GameFlowController.i.GameMechanicsParameters.gameMechanics;
                return _gameMechanics;
            }
        }

        protected MapSettings MapSettings
        {
            get
            {
                if (_mapSettings == null)
                    _mapSettings = CGC.i.mapSettings;
                return _mapSettings;
            }
        }

        /// <summary>
        /// not every action has a button -> this is not stored
        /// </summary>
        public CultButton Button
        {
            get
            {
                // Scans the person panel for the first button with the same actionType and caches
                // it; when none matches it returns null and scans again next time.
                if (_button == null)
                {
                    for (int i = 0; i < CGC.i.PersonPanelControl.buttons.Count; i++)
                    {
                        CultButton cultButton = CGC.i.PersonPanelControl.buttons[i];
                        if (cultButton.actionType == actionType)
                        {
                            _button = cultButton;
                            break;
                        }
                    }
                }
                return _button;
            }
            set
            {
                _button = value;
            }
        }

        public UpgradeTimer Timer {
            get { return _timer; }
            set { _timer = value; }
        }

        /// <summary>
        /// Overridable; read by CanBeExecuted and IsReadyToBeUsed.
        /// </summary>
        internal virtual bool IsVisible
        {
            get { return true; }
        }

        internal PrefabsManager PrefabsManager
        {
            get
            {
                if (_prefabsManager == null)
                {
                    _prefabsManager = GameFlowController.i.PrefabsManager;
                    // Logs every access while the lookup keeps returning null, since nothing is
                    // cached then.
                    if (_prefabsManager == null)
                        Debug.LogError("PrefabsManager cannot be found! Initialization issue.");
                }

                return _prefabsManager;
            }
        }

        protected Player LocalPlayer
        {
            get
            {
                // Compared with the actor's player to decide whether resource feedback is shown.
                if (_localPlayer == null)
                    _localPlayer = CGC.i.PlayersControler.localPlayer;
                return _localPlayer;
            }
        }

        private GameMechanicsParameters.EconomyParameters EconomyParameters
        {
            get
            {
                if (_economyParameters == null)
                    _economyParameters = GameFlowController.i.GameMechanicsParameters.economyParameters;
                return _economyParameters;
            }
        }

        protected AchievementsAndLeaderboardsManager AchievementsAndLeaderboardsManager
        {
            get
            {
                if (_achievementsAndLeaderboardsManager == null)
                    _achievementsAndLeaderboardsManager = RentaTro.RentaTroManager.instance.achievements;
                return _achievementsAndLeaderboardsManager; 
            }
        }

        internal bool IsOnCooldown
        {
            get { return _isOnCooldown; }
            set
            {
                _isOnCooldown = value;
                // Clearing the flag drops the reference to the cooldown object, which stays in the
                // actor's cooldown list.
                if (!_isOnCooldown)
                    MyCooldown = null;
            }
        }
        internal Cooldown MyCooldown
        {
            get { return _myCooldown; }
            set { _myCooldown = value; }
        }

        #endregion Properties

        #region Serialization

        /// <summary>
        /// Identify this action for the save system.
        /// </summary>
        public string              SavingID             { get; set; }
        public int                 IdInPersonObject     { get; set; }


        public     List<string>    PrimitiveFields      { get; }

        #endregion Serialization

        public bool IsReadyToBeUsed
        {
            // Usable, unlocked, visible and not locked by default; cheats can remove IsLocked but
            // not IsLockedByDefault.
            get { return IsUsable && IsUnlocked && IsVisible && !IsLockedByDefault; }
        }

        internal virtual MainStatisticsData MainStatisticsData { get;}
        /// <summary>
        /// Built fresh on every access from the overridable pieces below, so a subclass can replace
        /// just strength or range.
        /// </summary>
        internal virtual StatisticsData StatisticsData { get { return new StatisticsData(ActionStatistics) { Strength = StrengthData, Range = RangeData }; } }

        protected virtual ActionStatistics ActionStatistics { get { return descriptor.ActionStatistics; } }
        protected virtual StatData StrengthData { get { return descriptor.StrengthData; } }
        protected virtual StatData RangeData { get { return descriptor.RangeData; } }

        /// <summary>
        /// e.g. threshold 30 with the actor containing 25 percent faith means blocked.
        /// </summary>
        public bool IsBlockedByFaithThreshold { get { return _usesFaithPercentageThreshold && ActingOnMapObject.ContainingFaithPercent < _faithPercentageThreshold; } }
        internal bool UsesFaithPercentage { get { return _usesFaithPercentageThreshold; } }
        public int FaithPercentageThreshold { get { return _faithPercentageThreshold; } }


        /// <summary>
        /// Reads the descriptor, not the shouldBeCastByGroup field.
        /// </summary>
        public bool IsCastedByGroup { get { return descriptor.shouldBeCastByGroup; } }

        #region PrivateMethods
        /// <summary>
        /// similar to IsCloseEnough - specific distanceTreshold for lineOfSight calculations
        /// </summary>
        protected bool IsTargetInLineOfSight()
        {
            // Above the minimum distance only a PersonObject actor can pass, by its own
            // line-of-sight test on targetOfAction.
            PersonObject pObj = ActingOnMapObject as PersonObject;
            // With an activation distance below the configured minimum, the line-of-sight check is
            // skipped and this returns true.
            return activationDistance < GameFlowController.i.GameMechanicsParameters.distances.minDistanceForLineOfSightCheck || (pObj != null && pObj.ObjectInLineOfSight(targetOfAction));
        }

        private void InitializeFromDescriptor()
        {
            // The descriptor is matched by this instance; on failure the error is logged and all
            // fields keep their defaults.
            descriptor = PrefabsManager.actionDescriptors.Find(this);
            if (descriptor == null)
            {
                Debug.LogError(string.Format("DRADEVO.Testing - ACTION DESCRIPTION NULL!! actionType = {0}", actionType));
                return;
            }

            faithCost = descriptor.faithCost;
            moneyCost = descriptor.moneyCost;

            isEndingAfterTime = descriptor.isEndingAfterTime;
            durationTime = descriptor.durationTime;
            // The timer needs the duration copied just above.
            durationTimer.SetDurationTime(durationTime);

            activationDistance = descriptor.activationDistance;
            scaleOfAction = descriptor.scaleOfAction;
            cooldownTime = descriptor.cooldown;

            purposeType = descriptor.type;
            _activateCooldownManually = descriptor.activateCooldownManually;

            powerOfAction = descriptor.powerOfAction;

            shouldBeCastByGroup = descriptor.shouldBeCastByGroup;

            objectToInstantiate = descriptor.objectToInstantiate;
            isInstantAction = descriptor.instantAction;
            useGroundPosition = descriptor.useGroundPosition;

            _faithPercentageThreshold = descriptor.faithPercentThresholdToUse;
            // A descriptor percentage of 0 disables threshold mode.
            _usesFaithPercentageThreshold = (_faithPercentageThreshold != 0);

            _particleOnDestroy = descriptor.onDestroyParticle;
            _indicatorType = descriptor.indicatorType;
            _indicatorHoverState = descriptor.indicatorHoverState;

            // Null upgrade statistics keep any value already stored.
            if (descriptor.upgradeStatistics != null)
                _upgradingStats = descriptor.upgradeStatistics;
        }



        public virtual void setButton(CultButton button)
        {
            Button = button;
        }

        /// <summary>
        /// Checks money, then faith, playing feedback only when the actor belongs to the local
        /// player, and returns false on the first shortage.
        /// </summary>
        internal virtual bool CheckResources()
        {
            PersonObject pObj = ActingOnMapObject as PersonObject;
            // With the AI resources flag on, a non-neutral computer player's person gains 1000
            // money and faith on every call, before the checks below.
            if (GameFlowController.i.GameMechanicsParameters.gameMechanics.AIResourcesHackIsOn && pObj != null && pObj.Cult.player is ComputerPlayer && !pObj.Cult.IsNeutral)
            {
                pObj.Cult.cultObject.Money += 1000;
                pObj.Cult.cultObject.Faith += 1000;
            }

            // A running upgrade timer fails the check silently, without feedback.
            if ((Timer != null && Timer.currentTime == 0f) || Timer == null)
            {
                CultObject cultObject = ActingOnMapObject.Cult.cultObject;
                // A cost of 0 never fails here, even with negative money.
                if (moneyCost > 0 && moneyCost > cultObject.Money)
                {
                    if (LocalPlayer == ActingOnMapObject.Cult.player)
                    {
                        CGC.i.resourcesPanelController.NotEnoughMoneyAnimation();
                        AudioController.AudioVoNotEnoughCredits();
                    }

                    return false;
                }

                if (_usesFaithPercentageThreshold)
                {
                    float currectFaithPercentage = ActingOnMapObject.ContainingFaithPercent;
                    // e.g. threshold 40 and 35 percent contained fails; 40 percent passes.
                    if (_faithPercentageThreshold > currectFaithPercentage)
                    {
                        if (LocalPlayer == ActingOnMapObject.Cult.player)
                        {
                            CGC.i.resourcesPanelController.NotEnoughFaithAnimation();
                            AudioController.AudioVoNotEnoughFaith();
                        }

                        return false;
                    }
                }
                else if (faithCost > 0)
                {
                    // Flat faith cost check, used only when no threshold is configured.
                    bool hasEnoughFaith = cultObject.Faith >= faithCost;
                    if (!hasEnoughFaith)
                    {
                        if (LocalPlayer == ActingOnMapObject.Cult.player)
                        {
                            CGC.i.resourcesPanelController.NotEnoughFaithAnimation();
                            AudioController.AudioVoNotEnoughFaith();
                        }

                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Silent variant with no feedback, no timer check and no AI bonus; money is compared even
        /// when moneyCost is 0.
        /// </summary>
        internal virtual bool HasSufficientResourcesToExecute()
        {
            CultObject cultObject = ActingOnMapObject.Cult.cultObject;
            bool isSufficentFaithLeft = false;
            if (_usesFaithPercentageThreshold)
            {
                isSufficentFaithLeft = ActingOnMapObject.ContainingFaithPercent >= _faithPercentageThreshold;
            }
            else
            {
                isSufficentFaithLeft = cultObject.Faith >= faithCost;
            }
            return (cultObject.Money >= moneyCost) && isSufficentFaithLeft;
        }

        /// <summary>
        /// Returns false whenever the no-cooldown cheat applies to the actor, or when the action
        /// has neither cooldown nor duration.
        /// </summary>
        internal bool IsCooldownActive()
        {
            bool isCooldownActive = false;
            if (!GameMechanics.NoCooldownsAndBlocksFor(ActingOnMapObject))
            {
                if (cooldownTime > 0 || durationTime > 0)
                {
                    // Matches by actionType, so two actions of the same type on one actor share
                    // the first cooldown found.
                    Cooldown cooldown = ActingOnMapObject.cooldownsList.Find(x => x.forAction.actionType == actionType);
                    if (cooldown != null && cooldown.timeLeft > 0)
                    {
                        isCooldownActive = true;
                    }
                }
            }
            return isCooldownActive;
        }

        /// <summary>
        /// Succeeds only where CanBeExecuted holds, which requires the server; the death callback
        /// registered here is removed by UnActivateAction.
        /// </summary>
        internal virtual bool TryToActivate()
        {
            bool isActivated = false;
            if (CanBeExecuted())
            {
                OnActionActivated();
                _actingOnMapObject.RegisterOnDeath(OnActorsDeath);
                isActivated = true;
            }

            return isActivated;
        }
        /// <summary>
        /// Finishes first, then unregisters without cancelling, so a running cooldown stays.
        /// </summary>
        private void OnActorsDeath(OnMapObject deadActor)
        {
            OnActionFinished();

            UnActivateAction(false);
        }

        private void OnActionActivated()
        {
            // Click sound only for actors of the local player.
            if (_actingOnMapObject != null && _actingOnMapObject.Cult.player.IsLocal)
            {
                SoundEffect(true);
            }
        }

        private void SoundEffect(bool success)
        {
            if (success)
            {
                AudioControllerUI.AudioUIClickMouseCultButton();
            }
            else
            {
                AudioControllerUI.AudioUIErrorClick();
            }
        }

        /// <summary>
        /// Returns true only when Execute ran. Approaching fires the finished callback and returns
        /// false; a dead target object returns false without any callback.
        /// </summary>
        public virtual bool TryToExecute()
        {
            bool isExecutionTried = false;
            if (HaveToApproach())
            {
                // Stores this action on the person as approachedAction and gives it a move order.
                ApproachToTarget();
                OnActionFinished();
            }
            else  //  if !HaveToApproach()
            {
                if (CanBeExecuted())
                {
                    if (targetOfAction == null || targetOfAction.IsAlive())
                    {
                        Execute();

                        isExecutionTried = true;
                    }
                }
            }
            return isExecutionTried;
        }


        /// <summary>
        /// Compares squared lengths: actor at origin and target at (3,0,4) gives 25; activation
        /// distance 4 (16) means approach, 6 (36) passes on to the line-of-sight check.
        /// </summary>
        private bool HaveToApproach()
        {
            if (!_blockApproaching && HasTarget())
            {
                Vector3 distance = ActingOnMapObject.Position - TargetOfActionPosition;
                float sqrMagnitude = distance.sqrMagnitude;
                float sqrActivationDistance = activationDistance * activationDistance;

                if (sqrMagnitude > sqrActivationDistance || !IsTargetInLineOfSight())
                    return true;
            }

            return false;
        }

        internal bool HasTarget()
        {
            // Parsed as (object set and alive) or position nonzero; a ground target exactly at the
            // world origin counts as no target.
            return targetOfAction != null && targetOfAction.IsAlive() || TargetOfActionPosition.sqrMagnitude > float.Epsilon;
        }

        protected bool CanBeExecuted()
        {
            // Clients never pass this check, so execution and activation happen only on the
            // server.
            return Server.IsServer && IsUnlocked && IsUsable && IsVisible;
        }

        protected void Execute()
        {
            // The client-side action is requested before resources and cooldown are handled.
            ActingOnMapObject.DoActionOnClient(actionType);

            // Under the no-cooldown cheat, neither resources are charged nor a cooldown created.
            if (!GameMechanics.NoCooldownsAndBlocksFor(ActingOnMapObject))
            {
                // heads up: in case of we hit y and before camera moves (because of x event) to the new command center x event changes our resources!
                ActualizePlayerResources();
                // Invoke Cooldown .. we can do this because we've checked cooldown/resources before.
                bool createImmediately = !_activateCooldownManually;
                CreateCooldown(createImmediately);
            }

            // Executed callbacks fire before finished callbacks.
            OnActionExecuted();

            // invoke OnActionFinished - for automatic cancel of Supporter Action PathType
            OnActionFinished();

            ShowEffect();

            // The glossary entry unlocks only for visible actors shown to the local player, and
            // never for strategy actions.
            if (ActingOnMapObject.IsVisible && ActingOnMapObject.IsShownForLocalPlayer && !descriptor.isStrategy)
            {
                CGC.i.glossaryWindowController.UnlockSkillGlossaryEntry(descriptor);
            }
        }

        private void ApproachToTarget()
        {
            // Actors that are not persons do nothing here.
            PersonObject pObj = ActingOnMapObject as PersonObject;
            if (pObj != null)
            {
                pObj.approachedAction = this;
                Vector3 position = targetOfAction != null ? targetOfAction.transform.position : TargetOfActionPosition;
                // Clears the current target and interaction before the move order, so the person
                // walks instead of resuming them.
                pObj.ResetTarget();
                pObj.person.OrderInteraction = null;
                pObj.person.OrderStrategy = new MoveToPositionStrategy(pObj.person, position, -1f);
            }
        }

        /// <summary>
        /// visual particle or similar when action is executed.
        /// </summary>
        protected virtual void ShowEffect()
        {
            // Networked particles are spawned only on the server; the on-destroy particle is
            // instantiated with a plain local Instantiate at areaEffectPosition.
            if (Server.IsServer)
            {
                if (descriptor.particleOnTarget != null && targetOfAction != null)
                {
                    SpawnParticle(descriptor.particleOnTarget.name, targetOfAction.transform.position);
                }

                if (descriptor.partikleOnCaster != null)
                {
                    SpawnParticle(descriptor.partikleOnCaster.name, ActingOnMapObject.transform.position);
                }

                if (_particleOnDestroy != null)
                {
                    UnityEngine.Object.Instantiate(_particleOnDestroy, areaEffectPosition, Quaternion.identity);
                }
            }
        }

        public Cooldown CreateCooldown(bool activateCooldownImmediately)
        {
            // Each call builds a new cooldown; earlier ones of the same type stay in the actor's
            // list, and IsCooldownActive sees only the first match.
            MyCooldown = new Cooldown(this, durationTime, cooldownTime, Button, shouldDoActionAfterDelay, activateCooldownImmediately);
            IsOnCooldown = true;
            ActingOnMapObject.AddCooldown(MyCooldown);
            return MyCooldown;
        }

        /// <summary>
        /// tutorial overrides (some dummy persons habe no photonView) -> this is not a clean solution, we should avoid
        /// calling this second method!
        /// </summary>
        internal virtual void UnActivateAction(bool wasCancelled = true)
        {
            // Only with wasCancelled true is an active cooldown removed and the finished callback
            // raised; the death callback is unregistered in both cases.
            if (ActingOnMapObject != null)
            {
                if (wasCancelled)
                {
                    // With the no-cooldown cheat this reports false, so any cooldown is left in
                    // place.
                    if (IsCooldownActive())
                    {
                        Cooldown cooldown = ActingOnMapObject.cooldownsList.Find(x => x.forAction.actionType == actionType);
                        ActingOnMapObject.RemoveCooldown(cooldown);
                    }

                    OnActionFinished();
                }

                ActingOnMapObject.UnregisterOnDeath(OnActorsDeath);
            }
        }

        private void OnActionExecuted()
        {
            if (_onActionExecuted != null)
            {
                _onActionExecuted();
            }
        }

        private void OnActionFinished()
        {
            if (_onActionFinished != null)
            {
                _onActionFinished(this);
            }
        }

        private void SpawnParticle(string particleName, Vector3 position)
        {
            // If an object comes back, it is destroyed one second later by a coroutine hosted on
            // the person manager.
            GameObject go = Server.Instantiate(particleName, position, new Quaternion(), eCGCNetworkedCreation.DontCreate);
            if (go != null)
            {
                CGC.i.PersonManager.StartCoroutine(DestroyInSeconds(go, 1.0f));
            }
        }

        /// <summary>
        /// Clients end at once; only the server waits and destroys the object over the network.
        /// </summary>
        private IEnumerator DestroyInSeconds(GameObject objectToDestroy, float time)
        {
            if (Server.IsServer)
            {
                yield return new WaitForSeconds(time);
                PhotonNetwork.Destroy(objectToDestroy);
            }
            else
                yield break;
        }

        /// <summary>
        /// Compares squared distance with the squared integer visual range: range 10 gives 100, so
        /// a target 9 away (81) is close enough.
        /// </summary>
        protected virtual bool IsCloseEnoughForAutoCasting(PersonObject pObj, OnMapObject posObj)
        {
            Vector3 distance = pObj.transform.position - posObj.transform.position;
            float sqrDistance = distance.sqrMagnitude;
            int sqrVisualRange = pObj.personStats.VisualRange * pObj.personStats.VisualRange;

            return sqrDistance <= sqrVisualRange;
        }

        /// <summary>
        /// Refunds the flat costs and lowers the spent-statistics by the same amounts. A flat faith
        /// cost is not refunded for threshold-based actions, which never spent it.
        /// </summary>
        public void GiveBackResources()
        {
            if (moneyCost > 0)
            {
                ActingOnMapObject.Cult.cultObject.Money += moneyCost;
                if (ActingOnMapObject.IsLocalPlayerFaction)
                    AchievementsAndLeaderboardsManager.IncrementStats(EStats.MoneySpent, -moneyCost);
            }
            if (!_usesFaithPercentageThreshold && faithCost > 0)
            {
                ActingOnMapObject.Cult.cultObject.Faith += faithCost;
                if (ActingOnMapObject.IsLocalPlayerFaction)
                    AchievementsAndLeaderboardsManager.IncrementStats(EStats.FaithSpent, -faithCost);
            }
        }

        /// <summary>
        /// Only the first candidate is checked, so the caller's list order picks the target; on
        /// success targetOfAction is set as a side effect and 1 is returned, otherwise -1.
        /// </summary>
        public virtual float ComputeAutocastFactor(PersonObject actingObject, List<OnMapObject> enemies, List<OnMapObject> allies, List<OnMapObject> surroundingObjects)
        {
            List<OnMapObject> possibleTargets = new List<OnMapObject>();

            if (purposeType == Type.Offensive || purposeType == Type.CrowdControl)
            {
                possibleTargets = enemies;
            }
            else if (purposeType == Type.Supporting)
            {
                possibleTargets = allies;
            }

            // Promote actions have no candidates and always return -1 here.
            if (possibleTargets.Count == 0 || !IsCloseEnoughForAutoCasting(actingObject, possibleTargets[0]))
            {
                return -1f;
            }
            else
            {
                targetOfAction = possibleTargets[0];
                return 1f;
            }
        }

        /// <summary>
        /// Unlike CheckResources, the flat faith cost is compared even in threshold mode, and a
        /// shortage of both resources maps to InsufficientFunds.
        /// </summary>
        internal EDescriptionState InsufficiencyResourcesCheck()
        {
            EDescriptionState buttonState = EDescriptionState.Available;
            CultObject cultObject = ActingOnMapObject.Cult.cultObject;
            int faith = cultObject.Faith;
            bool notenoughMoney = false, notenoughFaith = false;

            if (moneyCost > cultObject.Money)
            {
                notenoughMoney = true;
                buttonState = EDescriptionState.InsufficientMoney;
            }

            // even there is enough faith - there can still be insufficient faith if faith content is too low! 

            if (faithCost > faith || _usesFaithPercentageThreshold && _faithPercentageThreshold > ActingOnMapObject.ContainingFaithPercent)
            {
                notenoughFaith = true;
                buttonState = EDescriptionState.InsufficientFaith;
            }

            if (notenoughMoney && notenoughFaith)
            {
                buttonState = EDescriptionState.InsufficientFunds;
            }

            return buttonState;
        }

        /// <summary>
        /// Reports only the first failing condition in the order dogma, building, technology; an
        /// empty string means none failed.
        /// </summary>
        internal virtual string LockedReason(out CultButton.ButtonState buttonState, out EDescriptionState descriptionState)
        {
            string lockedReason = string.Empty;
            buttonState = CultButton.ButtonState.Available;
            descriptionState = EDescriptionState.Available;

            if (!IsDogmaUnlocked)
            {
                lockedReason = "Condition|Dogma";
                buttonState = CultButton.ButtonState.Blocked;
                descriptionState = EDescriptionState.Blocked;
            }
            else if (!IsBuildingConquered)
            {
                lockedReason = "Condition|NeedBuilding";
                buttonState = CultButton.ButtonState.Blocked;
                descriptionState = EDescriptionState.Blocked;
            }
            else if (!IsTechnologyUnlocked)
            {
                lockedReason = "Condition|Unlock";
                buttonState = CultButton.ButtonState.Blocked;
                descriptionState = EDescriptionState.Blocked;
            }

            return lockedReason;
        }

        /// <summary>
        /// Zeroes the first matching cooldown so IsCooldownActive turns false; the cooldown stays
        /// listed and IsOnCooldown is not cleared.
        /// </summary>
        internal void ResetCooldown()
        {
            Cooldown cooldown = ActingOnMapObject.cooldownsList.Find(x => x.forAction.actionType == actionType);
            if (cooldown != null)
            {
                cooldown.timeLeft = 0f;
            }
        }

        /// <summary>
        /// Hover hooks are empty by default for subclasses to override.
        /// </summary>
        internal virtual void OnHoverEnterWhenActive(OnMapObject overThis)
        {
            // empty method
        }
        internal virtual void OnHoverWhenActionIsActivated(OnMapObject overThis)
        {
            // empty method
        }
        internal virtual void    OnMouseExitWhenActive(OnMapObject overThis)
        {
            // empty method
        }

        internal virtual void OnMouseNotOverObject() {/* empty method */}

        #endregion PrivateMethods

        /// <summary>
        /// could be overridden for special actions
        /// </summary>
        /// <returns>actions HashCode</returns>
        public override int GetHashCode()
        {
            // e.g. HealAction hashes to 18.
            return (int)actionType;
        }

        /// <summary>
        /// Factory to create Action Instances via PossibleActions enum
        /// </summary>
        public static ActionBase ActionFactory(PossibleActions act, OnMapObject mObj = null)
        {
            // just AiPlayers need to create Instances
            if (CGC.i.PlayersControler.localPlayer != null && mObj != null)
                return Activator.CreateInstance(System.Type.GetType(string.Format("Cult.{0}", act)), new object[] { mObj, act }) as ActionBase;

            return null;
        }

        /// <summary>
        /// Uses the same timer condition as CheckResources, so charging happens only when the check
        /// could pass.
        /// </summary>
        private void ActualizePlayerResources()
        {
            if ((Timer != null && Timer.currentTime == 0f) || Timer == null)
            {
                if (moneyCost > 0)
                {
                    ActingOnMapObject.Cult.SpendMoney(moneyCost);
                }

                if (!_usesFaithPercentageThreshold && faithCost > 0)
                {
                    ActingOnMapObject.Cult.SpendFaith(faithCost);
                }
            }
        }

        internal void PickTarget(OnMapObject onMapObject = null, Vector3? targetPosition = null)
        {
            // Starts from no ground position, so a dead object without an explicit position leaves
            // no target at all.
            TargetOfActionPosition = Vector3.zero;
            targetOfAction = onMapObject;
            if (onMapObject != null)
            {
                if (onMapObject.IsAlive())
                {
                    TargetOfActionPosition = onMapObject.Position;
                }
                else
                {
                    targetOfAction = null;
                }
            }
            if (targetPosition != null)
            {
                // An explicit position is stored last, but it is read only while targetOfAction is
                // null or useGroundPosition is true.
                TargetOfActionPosition = targetPosition.Value;
            }
        }

        #region To be refactored


        public void DestroyThis(GameObject obj, float delay)
        {
            if (Server.IsServer)
            {
                // The server tells the other clients to destroy the object and destroys it itself;
                // clients ask the master client instead.
                ActingOnMapObject.photonView.RPC("RpcDestroyThis", PhotonTargets.Others, obj, delay);
                CmdDestroyThis(obj, delay);
            }
            else
            {
                // Clients only ask the master client, which then runs CmdDestroyThis.
                ActingOnMapObject.photonView.RPC("CmdDestroyThis", PhotonTargets.MasterClient, obj, delay);
            }
        }

        [PunRPC]
        private void RpcDestroyThis(GameObject obj, float delay)
        {
            // The master client skips this, since it destroys through CmdDestroyThis.
            if (!PhotonNetwork.isMasterClient)
                UnityEngine.Object.Destroy(obj, delay);
        }

        [PunRPC]
        private void CmdDestroyThis(GameObject obj, float delay)
        {
            // The delay runs in a coroutine on the master client.
            if (PhotonNetwork.isMasterClient)
                CGC.i.StartCoroutine(DestroyAfterTime(obj, delay));
        }

        private IEnumerator DestroyAfterTime(GameObject objectToDestroy, float delay)
        {
            yield return new WaitForSeconds(delay);
            NetworkServer.Destroy(objectToDestroy);
        }

        #endregion

        internal virtual void OnButtonHoverActionArea(bool shouldShow)
        {
            // The hover variant passes buttonHover true with the hover indicator type.
            InternalShowActionArea(shouldShow, true, _indicatorHoverState);
        }

        protected void SetIndicatorsVisibility(bool shouldShow)
        {
            InternalShowActionArea(shouldShow, false, _indicatorType);
        }

        protected void InternalShowActionArea(bool show, bool buttonHover, SkillIndicatorsManager.EIndicatorType indicatorType)
        {
            // Indicators are drawn only for actors of the local player; hiding cancels every
            // indicator on the actor, not only this action's.
            if (ActingOnMapObject.Cult.player.IsLocal)
            {
                if (show)
                {
                    ActingOnMapObject.IndicatorsManager.SetIndicator(indicatorType, buttonHover, _shouldShowParticles);
                    SetSpellArea();
                }
                else
                {
                    ActingOnMapObject.CancelAllIndicators();
                }
            }
        }

        protected virtual void SetSpellArea()
        {
            // Uses the raw activation distance, without the actor radius.
            ActingOnMapObject.IndicatorsManager.SetSpellArea(activationDistance, scaleOfAction);
        }

        public void SetActorPositionInSquad(Vector3 position)
        {
            _actorPositionInSquad = position;
        }

        public void RegisterOnActionFinished(Action<ActionBase> onActionFinished)
        {
            // Delegates combine, so registering the same handler twice calls it twice, and each
            // unregister removes one copy.
            _onActionFinished += onActionFinished;
        }

        public void UnregisterOnActionFinished(Action<ActionBase> onActionFinished)
        {
            _onActionFinished -= onActionFinished;
        }

        public void Save(ES3File writer)
        {
            // Load reads in the same order, primitives before references, and the two must stay
            // matched.
            SaveGameManager.Instance.SavePrimitiveData<ActionBase>(writer, this);
            SaveGameManager.Instance.SaveAllMapObjectReferencesData<ActionBase>(writer, this);
        }

        public void Load(ES3File reader)
        {
            SaveGameManager.Instance.LoadPrimitiveData<ActionBase>(reader, this);
            SaveGameManager.Instance.LoadAllMapObjectReferencesData<ActionBase>(reader, this);
        }

        internal void RegisterOnActionExecuted(UnityAction onActionExecuted)
        {
            _onActionExecuted += onActionExecuted;
        }

        internal void UnRegisterOnActionExecuted(UnityAction onActionExecuted)
        {
            _onActionExecuted -= onActionExecuted;
        }

        public void SelectAction()
        {
            IsSelected = true;
        }

        public void UnselectAction()
        {
            IsSelected = false;
        }

        public static bool IsPromoteAction(ActionBase.PossibleActions actionType)
        {
            // Membership test on the static set below; lookups are constant time.
            return _promoteActions.Contains(actionType);
        }

        public static bool IsCombatPromotion(ActionBase.PossibleActions actionType)
        {
            // Combat promotions are a subset of promote actions, leaving out the hacker, prayer,
            // priest and preacher promotions.
            return _combatPromotions.Contains(actionType);
        }

        private static readonly HashSet<ActionBase.PossibleActions> _promoteActions = new HashSet<ActionBase.PossibleActions>
        {
            ActionBase.PossibleActions.PromoteToFighterAction,
            ActionBase.PossibleActions.PromoteToTankFighter,
            ActionBase.PossibleActions.PromoteToAgileFighter,
            ActionBase.PossibleActions.PromoteToBomberAction,
            ActionBase.PossibleActions.PromoteToHackerAction,
            ActionBase.PossibleActions.PromoteToPrayerAction,
            ActionBase.PossibleActions.PromoteToPriestAction,
            ActionBase.PossibleActions.PromoteToPreacherAction,
            ActionBase.PossibleActions.PromoteToShooterAction,
            ActionBase.PossibleActions.PromoteToCrucifiedAction,
            ActionBase.PossibleActions.PromoteToStealtherAction
        };

        private static readonly HashSet<ActionBase.PossibleActions> _combatPromotions = new HashSet<ActionBase.PossibleActions>
        {
            ActionBase.PossibleActions.PromoteToFighterAction,
            ActionBase.PossibleActions.PromoteToTankFighter,
            ActionBase.PossibleActions.PromoteToAgileFighter,
            ActionBase.PossibleActions.PromoteToBomberAction,
            ActionBase.PossibleActions.PromoteToShooterAction,
            ActionBase.PossibleActions.PromoteToCrucifiedAction,
            ActionBase.PossibleActions.PromoteToStealtherAction
        };

        internal bool ShouldDoDamageTo(OnMapObject hitPersonObject)
        {
            bool doDamage = false;
            // e.g. with OnlyEnemies a hit on an allied unit does no damage, while
            // AllUnitsWithoutFlying spares only flying units.
            switch (descriptor.doesDamageTo)
            {
                case EDoesDamageTo.AllUnits:
                    doDamage = true;
                    break;
                case EDoesDamageTo.AllUnitsWithoutFlying:
                    if (!hitPersonObject.IsFlying)
                        doDamage = true;
                    break;
                case EDoesDamageTo.OnlyEnemies:
                    if (hitPersonObject.IsHostileTo(ActingPersonObject))
                        doDamage = true;
                    break;
                case EDoesDamageTo.EnemiesAndNeutrals:
                    if (IsHostileOrNeutral(hitPersonObject))
                        doDamage = true;
                    break;
            }

            return doDamage;
        }

        private bool IsHostileOrNeutral(OnMapObject hitPersonObject)
        {
            // Hostility is checked first; neutrality counts only when the object is not hostile.
            return hitPersonObject.IsHostileTo(ActingPersonObject) || hitPersonObject.IsNeutralTo(ActingPersonObject);
        }
    }
}
