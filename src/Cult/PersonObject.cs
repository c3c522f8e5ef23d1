/*
 * Drives one unit on the map: its type and stats, its model and animators, its cult membership,
 * its target and its networked state. Awake builds the Person data object and ActionSettings, Init
 * then fetches the sibling components the Person holds, and JoinCult calls Init itself when the
 * MovementCommander is still missing. Setting PersonType loads the descriptor that SetStats and
 * CreateOrUpdateModel read, so the type has to be set before a model is built. Each frame
 * CustomUpdate runs fog-of-war work and a throttled block of state-machine, cooldown, passive and
 * cyberdog updates, then ticks the commander, target chooser, state machine, modifiers and
 * registered IUpdateable behaviours. Stat, modifier, cult, model and Person changes made on the
 * master client are pushed to other peers through PunRPC methods, while prophetOf and faith travel
 * in OnPhotonSerializeView, and saving writes flat keys prefixed by SavingID with targets and the
 * state machine restored in a later LoadReferences pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Cult.AI;
using Cult.StateMachine;
using Apex.AI;
using Apex.AI.Components;
using Apex.Common;
using Apex.PathFinding;
using Apex.Units;
using DG.Tweening;
using Photon;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
    [SelectionBase]
    public class PersonObject : MovableObject, IContextProvider
    {
        /// <summary>
        /// Raw serialized type. PersonType reports WomanCitizen as ModelCitizen, while
        /// TruePersonType returns this value unchanged; the PersonType setter compares and stores
        /// the raw value and looks up the descriptor for it.
        /// </summary>
        [SerializeField] [Header("Person Object Variables")]
        private EPersonType _personType = EPersonType.Unknown;

        public Person person;

        /// <summary>
        /// Rebirth setting of this unit; InitializeFromDescriptor copies it from the descriptor's
        /// canProphetReborn on every descriptor load, overwriting any inspector value.
        /// </summary>
        public enum HeroRebirthPriority
        {
            CanReborn,
            RebornIfLast,
            CantReborn
        };

        [FormerlySerializedAs("canProphetReborn")] 
        public HeroRebirthPriority canHeroRebornInMe;

        /// <summary>
        /// Selection override. When it holds a value, CanBeSelected returns its negation and
        /// ignores the frozen flag: true locks selection, false allows it even while frozen; null
        /// leaves the decision to _isFreezed. Cyberdogs stay unselectable either way.
        /// </summary>
        public bool? forceLockedSelection;
        
        public bool closeToTheEnemy;
        internal float lastReceivedDmgTime;
        internal float lastTimeRun;
        internal float mySquadSpeed;

        internal float lastTimeScreamed;

        internal float sleepPivot;

        internal string mySpawnerName = string.Empty;
        internal float lastTimeFight;

        internal float lastTimePunished;
        /// <summary>
        /// Stays -1 until set elsewhere; OnPhotonSerializeView writes it on the owner and
        /// overwrites it on receivers each serialization pass.
        /// </summary>
        internal int prophetOf = -1;
        [SerializeField]
        internal Statistics personStats = new Statistics();
        internal bool canBeConverted = true;
        internal bool isFollowingBomber = true;
        private bool _worshipActivated = true;
        /// <summary>
        /// Maps each attacking PersonObject to the CGC.time of its latest hit. UpdateLastAttackers
        /// refreshes entries and, at most once per LAST_ATTACKER_MEMORY_TIME, rebuilds the
        /// dictionary keeping only hits from the last 5 seconds, so stale attackers can linger up
        /// to about twice that long between clean-ups.
        /// </summary>
        internal Dictionary<PersonObject, float> lastAttackers = new Dictionary<PersonObject, float>();

        internal bool shouldBeDisplayedOnStoryUnitsPanel;
        public float crunchValue = 0f;
        public float apexActivationTimer;
        [FormerlySerializedAs("storyID")] 
        public string storyId;

        [Space(2)] public ActionSettings actionSettings;

        internal bool isRobotic;

        internal bool safeFromPunishment;

        public MovementPathController pathController;

        public GameObject personModel;
        internal bool deactivatedCursorsBeforeJoiningTheCult;
        internal bool canAutoTalk;
        internal bool resetBuffs;
        internal bool isUntouchable;
        internal bool isInBerserk;
        internal bool canResurrect;

        public GameObject membershipParticle;
        internal float lastActiveStateTime;
        internal bool isDuringAction;
        internal bool forceControlByAi;
        internal bool isControlledByAi;
        internal bool areSkillsCastedByAi;

        [NonSerialized] private GameObject _disbeliefParticle;

        internal Coroutine deactivateCoroutine;

        internal GameObject descriptions;
        internal GameObject talkingBackground;
        internal GameObject particleFrom;
        internal GameObject convertersHandParticle;
        internal GameObject particleBetween;
        internal GameObject earningParticle;
        internal GameObject healerParticle;
        internal RFX1_ParticleGravityPoint prayTrailsVFX;
        internal PersonObject bombersDog;
        internal GameObject connectingParticle;
        internal GameObject lightningParticle;
        internal bool isInsane;
        internal NetworkCubeFollower networkPointerFollowing;
        internal UnitComponent unitComponent;


        
        internal float seekingForLineOfSightTime = 0f;
        /// <summary>
        /// Starts at the lowest float so the first call to
        /// TrySetNewDestinationToTargetIfNotInLineOfSight always passes its time check.
        /// </summary>
        private float _lastTimeSetNewDestinationForLineOfSight = -3.4028235E+38F;
        /// <summary>
        /// Seconds used by HasTroubleReachingTarget for both the time since the last hit and the
        /// time since the target was last set from null.
        /// </summary>
        private readonly float TROUBLE_REACHING_TARGET_TIME = 3f;
        
        [SerializeField]
        private AI.OrderType _aiOrder;

        /// <summary>
        /// Multicast callback list filled by RegisterOnCultChanged and fired by OnCultChanged after
        /// the Cult setter has stored the new cult.
        /// </summary>
        private Action<Cult> _onCultChanged;


        


        private const float FIGHTER_SUICIDE_PARTICLE_DESPAWN_TIME = 10f;

        private Sprite _miniatureIcon;

        
        /// <summary>
        /// Timestamp of a post-conversion wait; 0 means no wait is pending.
        /// ChangeStrategyAfterConversion sets it and UpdatePassives clears it and sends the unit to
        /// the HQ once waitBeforeGoToTheBuilding seconds have passed.
        /// </summary>
        internal float _beforeWaitNearBuildingStrategy = 0F;

        private const float CONQUERING_PARTICLES_RESPAWN_TIME = 0.5F;
        private const float CONQUERING_PARTICLES_DESPAWN_TIME = 2.0F;
        internal ECitizensSpecialIdle citizensSpecialIdle;
        bool _modelColliderNeeded;

        float _lastTimeMoved;

        float _emergencyCheckTime;
        internal GameObject deathParticle;
        private string _lastCultName;
        [SerializeField]
        private float _movementVelocity;

        private PathOptionsComponent _pathOptionsComponent;
        private Coroutine _waitForDetonation;
        private GameObject _buildingRange;
        private string _personDescriptor;
        private const float LAST_ATTACKER_MEMORY_TIME = 5f;
        private float _distanceToProphet;
        private float _lastTimeHealing;
        private float _lastTime;
        private float _lastCheckingTime;
        private float _stateMachineWorkTime;
        private float _dangerDegree;
        private float _lastTimePassiveFaithIncome;
        private float _lastTimePassiveHeal;
        private float _lastTimeLastAttackerMemoryCleanUp;
        private int _timesCount;
        private bool _wasKilledByExplosion;
        private bool _isSleeping;
        private bool _idled;
        private bool _alreadyRemovedFromBelievers;
        private bool _isFlying;
        private bool _alreadyHighlightedByProphetsDrone;

        private bool _runningInPanic;
        private bool _isMoving;
        private bool _isWalking;

        private bool _shouldAppearOnLeftPanel;

        private Vector3 _lastPosition;

        private Quaternion _startingRotation;

        /// <summary>
        /// Set by LastHit for non-prophets so the periodic check in CustomUpdate does not rebuild a
        /// model whose animator is gone after death.
        /// </summary>
        private bool _dontSpawnNewModel = false;

        private string _specialIdleAnimationName = string.Empty;

        private GameObject _exclamationMark;

        private GameObject _prophetRange;

        private GameObject _prophetsLightingBolt;
        
        private GameObject[,] _particlesArray;

        [SerializeField]
        private GameObject fakeShadow;

        private GameObject _rallyPoint;

        /// <summary>
        /// Collider radius copied from the model in CopyColliderFromModel; the IsMoving setter
        /// restores it when stopping and adds 3 to it while moving.
        /// </summary>
        private float _normalCapsuleColliderRadius;

        private Coroutine _spawnHackingParticlesCor = null;

        private Coroutine _rotatorCoroutine = null;
        private Coroutine _panicCoroutine;
        private Coroutine _nanoCloakStateCoroutine;

        private PromoteAction _promoteAction;

        private PersonObjectAnimationControllerStateMachine[] _animationControllerStateMachines;

        private OnMapObject _objectAfter;
        private CapsuleCollider _capsuleCollider;

        private ObjectsToCreateIfNeeded.PersonObjectPrefabs _personObjectPrefabs;
        private Transform _instantiateParent;
        private UtilityAIComponent _utilityAi;
        private Coroutine _fullyHealedParticleCoroutine;
        private HeadshotBehaviour _headshotBehaviour;
        private GodsRayBehaviour _godsRayBehaviour;
        private RocketLaunchBehaviour _rocketLaunchBehaviour;
        private SkinnedMeshRenderer[] _primeMeshes;
        private EffectsHandler _effectsHandler;
        private CorpseManager corpseManager;
        /// <summary>
        /// MaxSpeed saved by ChangeSpeed before the cloak lowers it, restored by
        /// DeactivateNanoCloak.
        /// </summary>
        private int _maxSpeedBeforeReduction;
        /// <summary>
        /// Running sum of Time.deltaTime from CustomUpdate; cyberdog respawn times are scheduled on
        /// this clock rather than on CGC.time.
        /// </summary>
        private float _timer;
        private bool _waitingForCyberDogSpawn = false;
        private double _newCyberDogSpawnTime;
        internal bool hasSpawnedTurret;
        internal bool hasSpawnedDrone;
        internal bool hasSpawnedDog;
        private PersonTypeDescriptor _personTypeDescriptor;
        private RaycastHit _inLineHit;
        private IUtilityAIClient[] _aiClients;
        /// <summary>
        /// One-shot flags for DogBehaviour: each is set once when the dog first orders an approach
        /// or an explosion and is not reset anywhere in this class.
        /// </summary>
        private bool _hasOrderedApproach;
        private bool _hasOrderedExplosion;

        private GameObject _objectToRotate;

        /// <summary>
        /// Every animator that animation calls fan out to. MainAnimator's setter swaps the main one
        /// in and out, and AddAnimator appends extra ones; the list is created lazily by
        /// PersonObjectAnimators.
        /// </summary>
        private List<Animator> _personObjectAnimators;
        private MapSettings _mapSettings;
        private float _deathTimestamp;
        private float _timeFromLastActiveState;
        private float _lastKillTimestamp;

        public PersonTypeDescriptor PersonTypeDescriptor
        {
            get { return _personTypeDescriptor; }
        }

        internal float LastKillTimestamp
        {
            get { return _lastKillTimestamp; }
        }

        public override bool ShouldBeCountedToSquadCenter
        {
            get { return true; }
        }

        internal override bool IsAutoHealOn
        {
            get { return actionSettings.AutoHealOn; }
        }

        internal override bool IsAutoConvertOn
        {
            get { return actionSettings.AutoConvertOn; }
        }

        internal MovementCommander MovementCommander
        {
            get { return person.movementCommander; }
        }

        internal PersonStateMachine StateMachine
        {
            get { return person.stateMachine; }
        }

        public override bool IsStandingOutsideNavmesh
        {
            get { return false; }
        }

        private PersonTypeDescriptor TruePersonTypeDescriptor { get; set; }
        /// <summary>
        /// True for the AI orders whose meaning depends on having a valid target;
        /// ValidateTargetAndInteraction clears such an order and retreats to the HQ when the target
        /// becomes invalid and the unit has no AI squad.
        /// </summary>
        private bool AiTargetDependentOrder
        {
            get
            {
                return AIOrder == AI.OrderType.Earn || AIOrder == AI.OrderType.Pray || AIOrder == AI.OrderType.Conquer;
            }
        }

        protected override ECategoryEntry MainCategory
        {
            get
            {
                return isRobotic ? ECategoryEntry.VR_Machines : ECategoryEntry.VR_People;
            }
        }



        /// <summary>
        /// Builds display stats from a copy of personStats and blanks fields in order, so later
        /// checks win: a Preacher gets convertDistance as range even if CanShoot blanked it, but a
        /// neutral civilian has range cleared again; Preachers, neutral civilians and scanning
        /// drones show no strength, and neutral civilians or non-convertable types show no
        /// converting resistance.
        /// </summary>
        public override StatisticsData StatisticsData
        {
            get
            {
                var data = new StatisticsData(personStats);
                if (!CanShoot)
                {
                    data.Range = StatData.EMPTY_DATA;
                }

                bool IsPriest = PersonType == EPersonType.Preacher;
                if (IsPriest)
                {
                    data.Range = new StatData(GameMechanicsParameters.distances.convertDistance);
                }
                if (IsNeutralCivilian)
                {
                    data.Range = StatData.EMPTY_DATA;
                }
                if (IsPriest || IsNeutralCivilian || PersonType == EPersonType.ScanningDrone)
                {
                    data.Strength = StatData.EMPTY_DATA;
                }
                if (IsNeutralCivilian || !DescriptorOfThisObject.isConvertable)
                {
                    data.ConvertingResistance = StatData.EMPTY_DATA;
                }

                return data;
            }
        }

        public bool IsCurrentlyPromoting
        {
		    get
		    {
                return StateMachine.CurrentState is BeingUpgradedStateActive;
		    }
        }

        /// <summary>
        /// Changing the target runs a fixed sequence: skip when unchanged, fire BeforeTargetChanged
        /// and drop event hooks on the old target, move the squad target pointer while
        /// MapObject.target still holds the old value, record timestamps and the late-update stop
        /// flag by comparing old and new, deactivate the state machine, then store the new target
        /// and hook its death and cult-change events.
        /// </summary>
        public override OnMapObject Target
        {
            get { return this.MapObject.target; }
            set
            {
                if (this.MapObject.target == value)
                {
                    return;
                }

                if (this.MapObject.target != null)
                {
                    BeforeTargetChanged();
                    UnregisterFromTargetEvents();
                }                

                BlockAutoTargeting = false;

                // Only a null-to-target transition refreshes this timestamp, so swapping one
                // target for another does not reset HasTroubleReachingTarget.
                if (this.MapObject.target == null && value!=null)
                {
                    lastTimeTargetUnNulified = CGC.time;
                }
                SetSquadTargetPointers(value);

                // Losing a target asks CustomLateUpdate to stop the unit once it is idle, without
                // a target and has no order strategy.
                if (this.MapObject.target!=null && value == null)
                {
                    _shouldUnitBeStoppedInLateUpdate = true;
                }

                if (value == null)
                {
                    ForceImmediateAnimation(EAnimationParameter.Idle);
                }
                StateMachine.Deactivate();
                this.MapObject.target = value;
                if (this.MapObject.target != null)
                {
                    RegisterOnTargetEvents();
                }
            }
        }

        /// <summary>
        /// Acts only when the local player's selected squad consists of this unit alone: it hides
        /// the pointer over the current target and shows one over the new value. The Target setter
        /// calls it before assigning, so MapObject.target is still the old target here.
        /// </summary>
        private void SetSquadTargetPointers(OnMapObject value)
        {
            if (LocalPlayer.SelectedSquad.OnlyContains(this) && this.MapObject.target != null)
            {
                this.MapObject.target.TargetPointer.SetActive(false);
            }

            if (LocalPlayer.SelectedSquad.OnlyContains(this) && value != null)
            {
                value.TargetPointer.SetActive(true);
            }
        }

        private void UnregisterFromTargetEvents()
        {
            this.MapObject.target.UnregisterOnDeath(TargetUnavailable);
            this.MapObject.target.OnCultChanged -= TargetConverted;
        }

        /// <summary>
        /// Called on the target's death and by TargetConverted. A dead unit ignores it. With an
        /// ordered target the order is cancelled and, if the order strategy was
        /// MoveToPositionStrategy, the unit settles into guarding that destination; otherwise the
        /// TargetChooser picks a new target.
        /// </summary>
        void TargetUnavailable(OnMapObject target)
        {
            if (IsDead())
            {
                return;
            }
            UnregisterFromTargetEvents();
            if (OrderTargeting)
            {
                StopOrderTargeting();
                MoveToPositionEndHack();
            }
            else
            {
                TargetChooser.PickTarget();
            }
        }

        /// <summary>
        /// Called when the target switches cult. If the target is still valid for the current
        /// interaction and visible through fog, the unit keeps it as an automatic target and
        /// auto-targeting is blocked so the chooser does not replace it; otherwise it tries to
        /// start earning or praying on it, and failing that treats the target as unavailable.
        /// </summary>
        void TargetConverted(OnMapObject target)
        {
            if (IsDead())
            {
                return;
            }
            if (IsAllyTo(target) && IsProphet && target.IsLocalPlayerFaction && target is PersonObject)
            {
                Achievements.Unlock(EAchievement.FirstFollower);
            }
            if (IsTargetInteractionAndFowValid(target))
            {
                StopOrderTargeting();
                BlockAutoTargeting = true;
            }
            else if (!TryToSetGainResourcesStrategy())
            {
                TargetUnavailable(target);
            }
        }

        /// <summary>
        /// Replaces a finished or cancelled MoveToPositionStrategy order with a GuardPlaceStrategy
        /// at the order's current destination, clearing the order so the guard strategy becomes
        /// active.
        /// </summary>
        void MoveToPositionEndHack()
        {
            if (person.OrderStrategy is MoveToPositionStrategy)
            {
                var position = person.OrderStrategy.CurrentDestination;
                person.OrderStrategy = null;
                person.ActiveStrategy = new GuardPlaceStrategy(person, position);
            }
        }

        void RegisterOnTargetEvents()
        {
            this.MapObject.target.RegisterOnDeath(TargetUnavailable);
            this.MapObject.target.OnCultChanged += TargetConverted;
        }

        /// <summary>
        /// Keeps the NonHumanPlayer's per-order registry in step: the unit is removed under the old
        /// order before the value changes and added under the new one only while alive. Other
        /// player types just store the value.
        /// </summary>
        public AI.OrderType AIOrder
        {
            get { return _aiOrder; }
            internal set
            {
                var nonHumanPlayer = this.Cult.player as NonHumanPlayer;
                if (nonHumanPlayer != null)
                {
                    nonHumanPlayer.RemoveAiOrderPerson(_aiOrder, this);
                }
                _aiOrder = value;
                if (!IsDead() && nonHumanPlayer != null)
                {
                    nonHumanPlayer.AddAiOrderPerson(_aiOrder, this);
                }
            }
        }

        public override float MaxHp
        {
            get { return this.personStats.MaxHP;}
        }

        internal Vector3 StartingPosition { get; set; }

        /// <summary>
        /// Keeps PersonObjectAnimators in step with the main animator: the previous main animator
        /// leaves the list and a non-null new one joins it.
        /// </summary>
        internal override Animator MainAnimator
        {
            get { return base.MainAnimator;}
            set
            {
                if (base.MainAnimator != null)
                {
                    PersonObjectAnimators.Remove(base.MainAnimator);
                }

                base.MainAnimator = value;
                if (value != null)
                {
                    PersonObjectAnimators.Add(value);
                }
            }
        }


        private List<Animator> PersonObjectAnimators
        {
            get
            {
                if (_personObjectAnimators == null)
                {
                    _personObjectAnimators = new List<Animator>();
                }
                return _personObjectAnimators;
            }
        }

        public PromoteAction PromoteAction
        {
            get { return _promoteAction; }
            set
            {
                if (value != PromoteAction)
                {
                    _promoteAction = value;
                }
            }
        }

        public PersonContext UnitPlayerContext { get; set; }

        /// <summary>
        /// Detaches from the previous object before storing the new one, and attaches to the new
        /// one only if it accepts this unit and does not already hold it, so repeated sets do not
        /// add duplicates.
        /// </summary>
        public OnMapObject ObjectAfter
        {
            get { return _objectAfter; }
            set
            {
                if (_objectAfter != null)
                {
                    _objectAfter.RemoveFromAttachedPeople(this);
                }
                _objectAfter = value;
                if (_objectAfter != null && _objectAfter.CanAttach(this) && !_objectAfter.IsObjectAttached(this))
                {
                    _objectAfter.AddToAttachedPeople(this);
                }
            }
        }


        /// <summary>
        /// Created on first read as a child of this unit from the person prefabs and cached;
        /// assigning null makes the next read instantiate a fresh one.
        /// </summary>
        public GameObject ExclamationMark
        {
            get
            {
                if (_exclamationMark == null)
                {
                    _exclamationMark = Instantiate(PersonObjectPrefabs.exclamationMark, transform);
                }
                return _exclamationMark;
            }
            set { _exclamationMark = value; }
        }

        /// <summary>
        /// Skinned mesh renderers of the first model registered for the current PersonType, cached
        /// on first use. ChangeMaterialToDefault copies their shared materials onto the current
        /// model's meshes by index, so both must list their meshes in the same order and count.
        /// </summary>
        private SkinnedMeshRenderer[] PrimeMeshes
        {
            get
            {
                if (_primeMeshes == null)
                {
                    _primeMeshes = PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(PersonType).models[0]
                        .GetComponentsInChildren<SkinnedMeshRenderer>();
                }

                return _primeMeshes;
            }
        }


        private ObjectsToCreateIfNeeded.PersonObjectPrefabs PersonObjectPrefabs
        {
            get
            {
                if(_personObjectPrefabs==null)
                {
                    _personObjectPrefabs = PrefabsManager.objectsToCreateIfNeeded.personObjectPrefabs;
                }
                return _personObjectPrefabs;
            }
        }

        public override bool IsFlying
        {
            get
            {
                return _isFlying;
            }
            set { _isFlying = value; }
        }

        /// <summary>
        /// Types that attack from range; doDamage uses this to briefly reveal an unseen attacker.
        /// </summary>
        public bool IsShooting
        {
            get
            {
                bool IsVRShootingPerson;

                switch (PersonType)
                {
                    case EPersonType.Confessor:
                    case EPersonType.PoliceShooter:
                    case EPersonType.PoliceDrone:
                    case EPersonType.ElionAtStart:
                    case EPersonType.FalinAtStart:
                    case EPersonType.Turret:
                    case EPersonType.WarMachine:
                    case EPersonType.StoryDealer:
                    case EPersonType.FalinResurrected:
                    case EPersonType.Dealer:
                    case EPersonType.CorporationCEO:
                    case EPersonType.Purifier:
                    case EPersonType.AscendedOne:
                    case EPersonType.Eljon:
                    case EPersonType.Falin:
                    case EPersonType.Prophet:
                        IsVRShootingPerson = true;
                        break;
                    default:
                        IsVRShootingPerson = false;
                        break;
                }

                return IsVRShootingPerson;
            }
        }

        public bool HasTwoAttackTypes
        {
            get
            {
                bool twoAtacks;

                switch (PersonType)
                {
                    case EPersonType.Prophet:
                    case EPersonType.Eljon:
                        twoAtacks = true;
                        break;
                    default:
                        twoAtacks = false;
                        break;
                }

                return twoAtacks;
            }
        }

        internal override bool IsFuriousAggressiveCivilian
        {
            get { return isFurious && IsAggressiveCivilian; }
        }

        protected override int ConversionResistance
        {
            get { return personStats.ConvertingResistance; }
        }

        /// <summary>
        /// Setting a new bolt destroys the previously stored one first, so only one bolt object
        /// exists per unit.
        /// </summary>
        internal GameObject ProphetsLightingBolt
        {
            get { return _prophetsLightingBolt; }
            set
            {
                if (_prophetsLightingBolt != null)
                {
                    Destroy(_prophetsLightingBolt.gameObject);
                }
                _prophetsLightingBolt = value;
            }
        }

        internal override int MaxContainingFaith
        {
            get { return personStats.MaxFaith; }
        }

        internal override string SecondBarText
        {
            get { return $"{ContainingFaith} / {MaxContainingFaith}"; }
        }

        /// <summary>
        /// Faith spent per heal: Shirin uses its own cost from EconomyParameters, every other type
        /// the worshipper cost.
        /// </summary>
        private int HealCost
        {
            get
            {
                return PersonType == EPersonType.Shirin ?
                    EconomyParameters.shereenHealingFaithCost 
                    : EconomyParameters.worshipperHealingFaithCost;
            }
        }

        /// <summary>
        /// Assigning a different raw type reloads the descriptor for that raw value, reinitialises
        /// stats and fog revealer through InitializeFromDescriptor, refreshes the face, recomputes
        /// canBeFollowed, turns fight mode off for Healers, recalculates stats and max speed, and
        /// finally fires _onPromoted. Assigning the current value does nothing.
        /// </summary>
        public EPersonType PersonType
        {
            get { return (_personType == EPersonType.WomanCitizen ? EPersonType.ModelCitizen : _personType); }
            set
            {
                if (_personType != value)
                {
                    _personType = value;
                    TruePersonTypeDescriptor = this.PrefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(value);
                    InitializeFromDescriptor();
                    SetFace();
                    canBeFollowed = (PersonType == EPersonType.Prophet
                                     || PersonType == EPersonType.Priest
                                     || PersonType == EPersonType.Healer
                                     || PersonType == EPersonType.Martyr);
                    if (PersonType == EPersonType.Healer)
                    {
                        IsInFightMode = false;
                    }
                    
                    if (personStats != null)
                    {
                        personStats.Recalculate();
                        MovementCommander.SetMaxSpeed();
                    }
                    if (_onPromoted != null)
                    {
                        _onPromoted(this);
                    }
                }
            }
        }

        /// <summary>
        /// Getter of the person type you can use always
        /// </summary>
        public EPersonType TruePersonType
        {
            get { return _personType; }
        }

        public override Cult Cult
        {
            get
            {
                // A unit without a cult is placed in the neutral cult on first read, which runs
                // the whole JoinCult path including network broadcast on the master.
                if (_cult == null)
                {
                    JoinCult(global::Cult.Cult.NeutralCult());
                }
                return _cult;
            }
            // Leaving a cult removes the unit from the old believer list before it is added to the
            // new one. Joining the local player's cult raises the global believer count and
            // re-arms the one-time decrement in RemoveBeliver. Any non-neutral cult ends the
            // Neutral modifier. After storing the cult the map pointer, faction, change listeners
            // and AI flags are refreshed in that order.
            set
            {
                if (_cult != value)
                {
                    if (_cult != null)
                    {
                        RemoveBeliver();
                    }
                    value.AddBeliever(this);

                    if (value == CGC.i.PlayersControler.localPlayer.Cult)
                    {
                        CGC.i.PersonManager.totalBelieversCount++;
                        _alreadyRemovedFromBelievers = false;
                    }
                    if (value != global::Cult.Cult.NeutralCult())
                    {
                        StopModifier(ModifierDescriptor.EModifierType.Neutral);
                    }
                    _cult = value;
                    SetMapPointer(false);
                    if (Faction != (int) _cult.player.Team.teamColor)
                    {
                        Faction = (int) _cult.player.Team.teamColor;
                    }
                    OnCultChanged();
                    UpdateAi();
                }
            }
        }


        internal GameObject ObjectToRotate
        {
            get
            {
                if (_objectToRotate == null)
                {
                    _objectToRotate = gameObject;
                }
                return _objectToRotate;
            }
            private set { _objectToRotate = value; }
        }

        private void OnCultChanged()
        {
	        if (_onCultChanged != null)
	        {
		        _onCultChanged(Cult);
	        }
        }

	    internal void RegisterOnCultChanged(Action<Cult> onCultChanged)
	    {
		    _onCultChanged += onCultChanged;
	    }

	    internal void UnregisterOnCultChanged(Action<Cult> onCultChanged)
	    {
		    _onCultChanged -= onCultChanged;
	    }

        /// <summary>
        /// Keeps the unit in PersonManager.specialsList exactly while the flag is true; the
        /// Contains checks stop duplicates or missing-item removals when the same value is set
        /// twice.
        /// </summary>
        public bool ShouldAppearOnLeftPanel
        {
            get
            {
                return _shouldAppearOnLeftPanel;
            }
            set
            {
                _shouldAppearOnLeftPanel = value;
                if (value)
                {
                    if (!CGC.i.PersonManager.specialsList.Contains(this))
                    {
                        CGC.i.PersonManager.specialsList.Add(this);
                    }
                }
                else
                {
                    if (CGC.i.PersonManager.specialsList.Contains(this))
                    {
                        CGC.i.PersonManager.specialsList.Remove(this);
                    }
                }
            }
        }

        /// <summary>
        /// Setting true (re)starts DeactivatePanic, which clears the flag after the Panic
        /// modifier's duration; a second panic restarts that timer. Setting false does not stop a
        /// running timer.
        /// </summary>
        public bool RunningInPanic
        {
            get { return _runningInPanic; }
            set
            {
                if (value)
                {
                    if (_panicCoroutine!=null)
                    {
                        StopCoroutine(_panicCoroutine);
                    }
                    _panicCoroutine = StartCoroutine(DeactivatePanic());
                }
                _runningInPanic = value;
            }
        }

        public override bool IsProphet
        {
            get
            {
                return (PersonType == EPersonType.Prophet || PersonType == EPersonType.Eljon || PersonType == EPersonType.ElionAtStart);
            }
        }

        public bool IsProphetModel
        {
            get
            {
                return (PersonType == EPersonType.Prophet || PersonType == EPersonType.Eljon);
            }
        }

        public override bool CanBeSelected
        {
            get
            {
                if (PersonType == EPersonType.Cyberdog)
                {
                    return false;
                }
                if(forceLockedSelection!= null)
                {
                    return !(bool)forceLockedSelection;
                }
                return !_isFreezed;
            }
        }

        internal override bool ShouldBeAutoTargeted
        {
            get
            {
                if (actionSettings.HasHiddenIdentity)
                {
                    return false;
                }
                return base.ShouldBeAutoTargeted;
            }
            set { base.ShouldBeAutoTargeted = value; }
        }

        internal override string Name
        {
            get { return PersonType.ToString(); }
        }

        /// <summary>
        /// With no target, the unit counts as walking only while the walking flag is set and the
        /// commander has not reached its destination. With a target, the flag is ignored and the
        /// result is simply whether the target is out of interaction range. Setting the flag to
        /// true also ends any forced rotation.
        /// </summary>
        public override bool IsWalking
        {
            get
            {
                if (DoesntHaveTarget)
                {
                    return _isWalking && !MovementCommander.IsAtDestination;
                }
                else
                {
                    return !IsObjectInRange(Target);
                }
            }
            set
            {
                _isWalking = value;
                if (_isWalking)
                {
                    MovementCommander.StopForcingRotation();
                    MovementCommander.StopSupremeForcingRotation();
                }
            }
        }

        /// <summary>
        /// True while the time since the state machine was last activated by StateMachineWork is
        /// shorter than the current state's InteractionTime.
        /// </summary>
        internal bool IsInteracting
        {
            get { return Time.timeSinceLevelLoad - _timeFromLastActiveState < StateMachine.CurrentState.InteractionTime; }
        }

        public bool IsMoving
        {
            get
            {
                return _isMoving;
            }
            set
            {
                // Also re-applies when asked to move but the animator's Move bool is off, which
                // resyncs an animator that drifted from the flag.
                if (_isMoving != value || (value && !MainAnimator.GetBool(AnimationParameters.GetPersonHash(EAnimationParameter.Move))))
                {
                    _emergencyCheckTime = CGC.time;
                    if (!IsDead())
                    {
                        // Moving widens the collider by 3 from its base radius, for example 0.5
                        // becomes 3.5, clears any special idle and standing particles, and
                        // switches to the Move animation; stopping restores the base radius and
                        // Idle. A dead unit only has the flag stored.
                        var radius = _normalCapsuleColliderRadius;
                        var animatonParameter = EAnimationParameter.Idle;
                        if (value)
                        {
                            if (Idled)
                            {
                                ResetSpecialIdleState();
                            }
                            radius += 3f;
                            DespawnConstantStandParticles();
                            animatonParameter = EAnimationParameter.Move;
                        }
                        ForceImmediateAnimation(animatonParameter);
                        _capsuleCollider.radius = radius;
                    }
                    _isMoving = value;
                }
            }
        }

        /// <summary>
        /// Clearing the flag starts the Idle animation; setting it only records the state. Only
        /// SetSpecialIdleState and ResetSpecialIdleState change it.
        /// </summary>
        public bool Idled
        {
            get { return _idled; }
            private set
            {
                if (_idled != value)
                {
                    if (!value)
                    {
                        StartAnimation(EAnimationParameter.Idle);
                    }
                    _idled = value;
                }
            }
        }

        internal override bool IsUpgrading
        { 
            get { return ((person.stateMachine.CurrentState is BeingUpgradedStateActive)); }
        }

        internal HeadshotBehaviour HeadshotBehaviour
        {
            get
            {
                if(_headshotBehaviour == null)
                {
                    _headshotBehaviour = model.GetComponentInChildren<HeadshotBehaviour>();
                }
                return _headshotBehaviour;
            }
        }


        internal GodsRayBehaviour GodsRayBehaviour
        {
            get
            {
                if(_godsRayBehaviour == null)
                {
                    _godsRayBehaviour = model.GetComponentInChildren<GodsRayBehaviour>();
                }
                return _godsRayBehaviour;
            }
        }

        internal RocketLaunchBehaviour RocketLaunchBehaviour
        {
            get
            {
                if(_rocketLaunchBehaviour == null)
                {
                    _rocketLaunchBehaviour = model.GetComponentInChildren<RocketLaunchBehaviour>();
                }
                return _rocketLaunchBehaviour;
            }
        }

        /// <summary>
        /// Charisma scaled by the converting modifier, truncated to an int and clamped to the
        /// unit's faith capacity. Example: Charizma 20 with a modifier of 1.5 gives 30, and with
        /// MaxFaith 25 the result is 25.
        /// </summary>
        internal int ConversionValue
        {
            get
            {
                var newFaithValue = (int)(personStats.Charizma * GameFlowController.i.GameMechanicsParameters.personStatistics.mods.converting);
                newFaithValue = Mathf.Clamp(newFaithValue, 0, MaxContainingFaith);
                return newFaithValue;
            }
        }

        public bool IsMech
        {
            get
            {
                return (PersonType == EPersonType.AscendedOne
                         || PersonType == EPersonType.WarMachine);
            }
        }

        public bool IsOnAllySector
        {
            get
            {
                // Any exception while reading the bound point, for example when none is set, is
                // reported as not being on an ally sector.
                try
                {
                    return currentBoundPoint.Cult == Cult;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public override bool IsCombatUnit
        {
            get
            {
                return PersonTypeDescriptor.isCombatUnit;
            }
        }

        /// <summary>
        /// Is guy under cloaking nano fibers
        /// </summary>
        internal override bool HasHiddenIdentity
        {
            get
            {
                return actionSettings.HasHiddenIdentity;
            }
        }

        internal override bool HasKnownIdentityForLocalPlayer
        {
            get { return !HasHiddenIdentity  || IsLocalPlayerFaction; }
        }

        public override bool IsHero
        {
            get
            {
                return PersonTypeDescriptor.isHero;
            }
        }

        public override bool IsNeutralCivilian
        {
            get
            {
                return Cult.IsNeutral && PersonType == EPersonType.ModelCitizen;
            }
        }

        public override bool IsCivilinaNearHQ
        {
            get { return PersonType == EPersonType.ModelCitizen && person.ActiveStrategy is WaitNearBuildingStrategy; }
        }

        internal bool IsResurrecting { get; set; }

        public bool IsOccupingBuilding { get; set; }

        internal float CurrentAnimatorStateLength
        {
            get { return MainAnimator.GetCurrentAnimatorStateInfo(0).length; }
        }

        internal float NextAnimatorStateLength
        {
            get { return MainAnimator.GetNextAnimatorStateInfo(0).length; }
        }

        internal Transform HandTransform
        {
            get 
            {
                if(_currentModel != null && _currentModel.convertingHand != null)
                {
                    return _currentModel.convertingHand;
                }
                else
                {
                    return transform;
                }
            }
        }


        internal EffectsHandler EffectsHandler
        {
            get
            {
                if (_effectsHandler == null)
                {
                    _effectsHandler = new EffectsHandler(this);
                }
                return _effectsHandler;
            }
        }

        internal bool IsInIdleState
        {
            get { return MainAnimator.GetCurrentAnimatorStateInfo(0).IsName("IdleState"); }
        }

        public override List<string> PrimitiveFields
        {
            get { return new List<string>() {"_containingFaith", "storyId"}; }
        }

        /// <summary>
        /// True only when all three hold: more than 3 seconds since the last hit, a target is set,
        /// and more than 3 seconds since the target was set from null. Example: target set at 10,
        /// last hit at 9, now 13.5 gives true; a hit at 12 gives false.
        /// </summary>
        public bool HasTroubleReachingTarget
        {
            get
            {
                return CGC.time - lastTimeHitTarget > TROUBLE_REACHING_TARGET_TIME &&
                       Target != null && 
                       CGC.time - lastTimeTargetUnNulified > TROUBLE_REACHING_TARGET_TIME;
            }
        }

        public bool IsAggressiveCivilian
        {
            get
            {
                return PersonType == EPersonType.Heretic ||
                       PersonType == EPersonType.StoryHeretic ||
                       PersonType == EPersonType.Dealer ||
                       PersonType == EPersonType.StoryDealer;
            }
        }

        /// <summary>
        /// Units without a descriptor count toward population.
        /// </summary>
        public bool ShouldCountInPopulation
        {
            get
            {
                return PersonTypeDescriptor == null ? true : PersonTypeDescriptor.shouldCountInPopulation;
            }
        }

        public bool IsApproachingToExecuteAction
        {
            get
            {
                return approachedAction != null || StateMachine.CurrentState is ApproachToExecuteActionState;
            }
        }

        private MapSettings MapSettings
        {
            get
            {
                if (_mapSettings == null)
                {
                    _mapSettings = CGC.i.mapSettings;
                }
                return _mapSettings;
            }
        }

        public bool IsOnEnemySector
        {
            get
            {
                // Returns false whenever the bound point, the player or its opposite player cannot
                // be reached and an exception is thrown.
                try
                {
                    return currentBoundPoint.Cult == Cult.player.OppositePlayer.Cult;
                }
                catch (Exception)
                {
                    return false;
                }    
            }
        }

        /// <summary>
        /// A unit in siege mode reports no action execution even while its state machine is in an
        /// ActionState.
        /// </summary>
        public override bool IsDuringActionExecution
        {
            get
            {
                if (actionSettings.IsInSiegeMode)
                {
                    return false;
                }
                return StateMachine.CurrentState is ActionState;
            }
        }

        public float TimeFromDeath
        {
            get { return CGC.time - _deathTimestamp; }
        }

        /// <summary>
        /// Earning yields Cunning, praying yields Piety, any other interaction yields 0.
        /// </summary>
        public int Income
        {
            get
            {
                var income = 0;
                if (person.ActiveInteraction.InteractionType == Interaction.Interactions.Earn)
                {
                    income = personStats.Cunning;
                }
                else if (person.ActiveInteraction.InteractionType == Interaction.Interactions.Pray)
                {
                    income = personStats.Piety;
                }
                return income;

            }
        }

        private bool IsAiCombatUnit
        {
            get
            {
                return (
                    PersonType == EPersonType.GodsWarrior
                    || PersonType == EPersonType.Penitent
                    || PersonType == EPersonType.DefenderOfFaith
                    || PersonType == EPersonType.Martyr
                    || PersonType == EPersonType.Purifier
                    || PersonType == EPersonType.AscendedOne 
                    || PersonType == EPersonType.Confessor
                );
            }
        }

        /// <summary>
        /// Caches the descriptor as a PersonTypeDescriptor before the base runs, so base
        /// initialisation and later reads of PersonTypeDescriptor see it.
        /// </summary>
        protected override void DescriptorInitialized()
        {
            _personTypeDescriptor = DescriptorOfThisObject as PersonTypeDescriptor;
            base.DescriptorInitialized();
        }

        public override float CurrentThreat(bool includeStaticUnits = true)
        {
            // We don't want turrets in this part of calculations
            if (includeStaticUnits || PersonType != EPersonType.Turret)
            {
                return  base.CurrentThreat(includeStaticUnits);
            }
            return 0;
        }

        /// <summary>
        /// Runs after the base stream data; the values are written and read in the same order,
        /// prophetOf then _containingFaith, and that order must stay aligned on both sides.
        /// </summary>
        public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
        {
            base.OnPhotonSerializeView(stream, info);
            if (stream.isWriting)
            {
                stream.SendNext(prophetOf);
                stream.SendNext(_containingFaith);
            }
            else
            {
                prophetOf = (int)stream.ReceiveNext();
                _containingFaith = (int)stream.ReceiveNext();
            }
        }

        /// <summary>
        /// Each enable creates a fresh AI context, which GetContext hands to every utility AI
        /// client.
        /// </summary>
        void OnEnable()
        {
            UnitPlayerContext = new PersonContext(this);
        }

        /// <summary>
        /// On disable the unit is removed from every building's attached list, every active
        /// modifier is stopped and returned to the pool, and its fog-of-war revealer is removed.
        /// </summary>
        void OnDisable()
        {
            foreach (var building in CGC.i.PersonManager.Buildings)
            {
                if (building!=null && building.attachedPeople.Contains(this))
                {
                    building.attachedPeople.Remove(this);
                }
            }
            for (int i = 0; i < modifierController.modifiers.Count; i++)
            {
                var r = modifierController.modifiers[i];
                r.OnStop();
                PoolManager.Despawn(r.gameObject);
            }

            RemoveFowRevealer();
        }

        /// <summary>
        /// Compares HP as a percentage of MaxHp, inclusive. Example: 30 HP of 120 is 25 percent, so
        /// a limit of 30 returns true and a limit of 20 returns false.
        /// </summary>
        public bool IsBelowHpPercent(float maxTargetHpPercent)
        {
            return 100f * Hp / MaxHp <= maxTargetHpPercent;
        }

        /// <summary>
        /// Checks for a particular target if it is in range.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        internal bool IsObjectInRange(OnMapObject target)
        {
            // Compares squared 3D distances, so height differences count and no square root is
            // taken.
            return ((transform.position - target.transform.position).sqrMagnitude < SqrInteractionActivationRange(target));
        }

        /// <summary>
        /// Applied only on peers where Server.IsClient holds; a scanning drone also becomes flying
        /// there.
        /// </summary>
        [PunRPC]
        public void RpcSetPersonType(int id)
        {
            if (Server.IsClient)
            {
                PersonType = (EPersonType)id;
                if (PersonType == EPersonType.ScanningDrone)
                {
                    IsFlying = true;
                }
            }
        }

        [PunRPC]
        private void RecalculateAllStats()
        {
            this.personStats.Recalculate();
        }

        /// <summary>
        /// Operator precedence matters here: AI control is (full AI control and a ComputerPlayer
        /// owner and the level initialised) or the forced flag, and the forced flag is ignored when
        /// a NetworkPlayer owns the unit. Skills are cast by AI for ComputerPlayer owners without
        /// full control, or for any NonHumanPlayer owner.
        /// </summary>
        internal void UpdateAi()
        {
            if (_cult != null)
            {
                var forceControlByAi = this.forceControlByAi && !(_cult.player is NetworkPlayer);
                isControlledByAi = CGC.i.mapSettings.aiHasFullControll && 
                                   _cult.player is ComputerPlayer
                                   && CGC.i.NetworkSceneLauncher.LevelInitialized || forceControlByAi;
                areSkillsCastedByAi = !(CGC.i.mapSettings.aiHasFullControll) && _cult.player is ComputerPlayer
                                      || _cult.player is NonHumanPlayer;
            }
        }

        /// <summary>
        /// Fetches missing steering and unit components, then writes avoidance masks from the team
        /// colour: Blue marks itself 4 and avoids 2, Red marks itself 2 and avoids 4, White uses 1
        /// for both. Other colours leave both masks at 0.
        /// </summary>
        private void ChooseCorrectAttribute()
        {
            if (this.Cult != null)
            {
                if (TargetChooser==null)
                {
                    person.targetChooser = this.GetComponent<TargetChooser>();
                }
                if (unitComponent == null)
                {
                    unitComponent = GetComponent<UnitComponent>();
                }
                if (MovementCommander.avoidanceComponent == null)
                {
                    MovementCommander.avoidanceComponent = GetComponent<CultSteerForUnitAvoidanceComponent>();
                }
                if (MovementCommander.cultSteerableUnit == null)
                {
                    MovementCommander.cultSteerableUnit = GetComponent<CultSteerableUnit>();
                    MovementCommander.cultSteerableUnit.Awake();
                }
                if (MovementCommander.steerForSeparation == null)
                {
                    MovementCommander.steerForSeparation = GetComponent<CultSteerForSeparation>();
                }
                AttributeMask attribute = 0;
                AttributeMask enemyAttribute = 0;
                switch (this.Cult.player.PlayerColor)
                {
                    case PlayersControler.TeamColor.Blue:
                        attribute = (AttributeMask)4;
                        enemyAttribute = (AttributeMask)2;
                        break;
                    case PlayersControler.TeamColor.Red:
                        attribute = (AttributeMask)2;
                        enemyAttribute = (AttributeMask)4;
                        unitComponent.attributes = (AttributeMask)2;
                        break;
                    case PlayersControler.TeamColor.White:
                        attribute = (AttributeMask)1;
                        enemyAttribute = (AttributeMask)1;
                        break;
                }
                unitComponent.attributes = attribute;
                var defaultMover = MovementCommander.cultSteerableUnit.Mover() as CultDefaultMover;
                if (defaultMover != null)
                {
                    defaultMover.EnemyUnits = enemyAttribute;
                }
                MovementCommander.steerForSeparation.enemyUnits = enemyAttribute;
            }
        }


        /// <summary>
        /// Waits the Panic modifier's configured duration, then clears the panic flag through the
        /// property.
        /// </summary>
        private IEnumerator DeactivatePanic()
        {
            ModifierDescriptor modifierDescriptor = PrefabsManager.modifierDescriptors.Panic;
            yield return new WaitForSeconds(modifierDescriptor.duration);
            RunningInPanic = false;
        }

        /// <summary>
        /// False when there is no target; otherwise compares the 3D distance strictly against the
        /// given limit.
        /// </summary>
        public bool IsTargetInDistance(float acceptableDistance)
        {
            var distanceIsCorrect = false;
            if (Target != null)
            {
                var targetPosition = Target.transform.position;
                var distance = (targetPosition - transform.position).magnitude;
                distanceIsCorrect = (distance < acceptableDistance);
            }
            return distanceIsCorrect;
        }

        /// <summary>
        /// A null proposal is always accepted so a target can be cleared. Non-targetable objects
        /// are rejected, fighters never take allies, and ComputerPlayer converters never take
        /// members of their own cult; anything else goes to the base rules.
        /// </summary>
        public override bool IsProperTarget(OnMapObject proposedTarget)
        {
            if (proposedTarget == null)
            {
                return true;
            }
            if (!proposedTarget.targetable)
            {
                return false;
            }
            if((this.person.ActiveInteraction as Fight != null) && IsAllyTo(proposedTarget))
            {
                return false;
            }
            if ((this.person.ActiveInteraction as Convert != null) && 
                (IsAllyTo(proposedTarget) && this.Cult.player is ComputerPlayer && this.Cult == proposedTarget.Cult))
            {
                return false;
            }
            return base.IsProperTarget(proposedTarget);
        }

        /// <summary>
        /// Distances on the ground plane: the height difference is zeroed before measuring.
        /// </summary>
        internal float FlatDistanceFromSqr(OnMapObject other)
        {
            Vector3 flatDistance = transform.position - other.transform.position;
            flatDistance.y = 0;
            return flatDistance.sqrMagnitude;
        }

        internal float FlatDistanceFrom(OnMapObject other)
        {
            Vector3 flatDistance = transform.position - other.transform.position;
            flatDistance.y = 0;
            return flatDistance.magnitude;
        }

        internal float FlatDistanceFrom(Vector3 pos)
        {
            Vector3 flatDistance = transform.position - pos;
            flatDistance.y = 0;
            return flatDistance.magnitude;
        }

        /// <summary>
        /// Stats first, since SetStats resets HP and vision from the descriptor; face, area effects
        /// and animation speed follow.
        /// </summary>
        public void SetInfo()
        {
            SetStats();

            SetFace();

            SetEffects();

            SetAnimationSpeed();
        }


        [PunRPC]
        private void CmdRpcStopModifier(ModifierDescriptor.EModifierType modType)
        {
            this.modifierController.StopModifier(modType);
        }


        [PunRPC]
        private void CmdRpcStartModifier(ModifierDescriptor.EModifierType modType)
        {
            this.modifierController.StartModifier(modType);
        }

        private IEnumerator startModifierOnlyWhenEnabled(ModifierDescriptor.EModifierType type, float castTime, bool isInfitive = false)
        {
            // Polls every 0.1 seconds until the component is enabled, then asks all peers to start
            // the modifier.
            while (!enabled)
            {
                yield return new WaitForSeconds(0.1f);
            }
            photonView.RPC("CmdRpcStartModifier", PhotonTargets.All, type);
        }

        private IEnumerator stopModifierOnlyWhenEnabled(ModifierDescriptor.EModifierType type, float delay, bool instant = false)
        {
            while (!enabled)
            {
                yield return new WaitForSeconds(0.1f);
            }
            photonView.RPC("CmdRpcStopModifier", PhotonTargets.All, type);
        }


        /// <summary>
        /// Runs only on the master client. Max HP and max faith are read before the modifier starts
        /// so StatisticsChanged receives the values from before the change.
        /// </summary>
        public void StartModifier(ModifierDescriptor.EModifierType modType, float? overrideTime = null)
        {
            if (PhotonNetwork.isMasterClient)
            {
                var oldMaxHp = MaxHp;
                var oldMaxFaith = MaxContainingFaith;
                modifierController.StartModifier(modType, overrideTime);
                StatisticsChanged(oldMaxHp, oldMaxFaith);
            }
        }

        public void StopModifier(ModifierDescriptor.EModifierType modType)
        {
            if (PhotonNetwork.isMasterClient)
            {
                modifierController.StopModifier(modType);
                StatisticsChanged();
            }
        }

        public override bool IsInsane()
        {
            return isInsane;
        }

        /// <summary>
        /// Needs both an animator and an animation speed changer. The speed multiplier is the
        /// global speed times the configured person animation speed times the animator's SpeedMod
        /// float; for example 1 × 1.2 × 0.5 gives 0.6.
        /// </summary>
        public void SetAnimationSpeed()
        {
            if (MainAnimator != null)
            {
                if ((bool) CGC.i.animationSpeedChanger)
                {
                    SetFloatInAllAnimators(EAnimationParameter.AttackMultiplier, CGC.i.animationSpeedChanger.globalAnimationAttack);
                    SetFloatInAllAnimators(EAnimationParameter.SpeedMultiplier, CGC.i.animationSpeedChanger.globalAnimationSpeed * GameMechanicsParameters.personStatistics.animationSpeed * MainAnimator.GetFloat(AnimationParameters.GetPersonHash(EAnimationParameter.SpeedMod)));
                }
            }
        }



        /// <summary>
        /// Only when priests block converting. Every existing AreaEffect child is destroyed first
        /// so repeated calls do not stack, and a prophet then gets a fresh aura if either the
        /// priest strength or the prophet HP aura dogma is unlocked.
        /// </summary>
        private void SetEffects()
        {
            if (!GameMechanics.priestsBlocksConverting)
            {
                return;
            }

            AreaEffect[] priestBuffEffects = GetComponentsInChildren<AreaEffect>();
            foreach (var buffEffect in priestBuffEffects)
            {
                Destroy(buffEffect.gameObject);
            }

            if (Cult.player.DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.PriestStrengthBuff) ||
                Cult.player.DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.ProphetHPAuraPassive))
            {
                if (IsProphet)
                {
                    CreateAreaBuffEffect();
                }
            }
        }


        private void CreateAreaBuffEffect()
        {
            var buffEffect = PoolManager.Spawn(PrefabsManager.AbilitiesEffects.priestAreaBuff, transform);
            var buffEffectScript = buffEffect.GetComponent<PriestBuffEffect>();
            // The aura is twice the priest protection distance wide, truncated to an int first;
            // for example 7.6 becomes 7 and the width 14.
            var buffWidth = ((int)Distances.convertProtectionFromPriests) * 2;
            var buffHeight = 2;
            buffEffectScript.Initialize(0f, buffWidth, buffHeight, this, true);
            buffEffectScript.StartEffecting();
        }

        /// <summary>
        /// With the default force=true the stats are always reapplied. HP is reset to the new
        /// maximum, vision and sort priority follow the descriptor, and the master asks other peers
        /// to do the same; RpcSetStats only acts on non-master peers, so the call does not bounce
        /// back.
        /// </summary>
        public void SetStats(bool force = true)
        {
            if (personStats == null || (!personStats.IsSet) || force)
            {
                var descriptor = (PersonTypeDescriptor)DescriptorOfThisObject;
                personStats.AssignNewStats(descriptor.personsStatistics);

                Hp = MaxHp;
                VisionRange = personStats.VisualRange;
                sortPriority = descriptor.sortPriority;
                if (ShouldAppearOnLeftPanel)
                {
                    shouldBeDisplayedOnStoryUnitsPanel = descriptor.shouldBeDisplayedOnStoryUnitsPanel;
                }
                if (PhotonNetwork.isMasterClient)
                {
                    photonView.RPC("RpcSetStats", PhotonTargets.Others);
                }
            }
        }


        [PunRPC]
        private void RpcSetStats()
        {
            if (!PhotonNetwork.isMasterClient)
            {
                SetStats(true);
            }
        }

        internal override bool IsPeaceful()
        {
            return PersonType != EPersonType.Security 
                   && PersonType != EPersonType.Dealer
                   && PersonType != EPersonType.Heretic
                   && PersonType != EPersonType.CorporationCEO
                   && PersonType != EPersonType.PoliceGuard;
        }

        /// <summary>
        /// The master broadcasts to all peers, but RpcPickModel only rebuilds the model where
        /// Server.IsClient holds.
        /// </summary>
        public void pickModelOnClient()
        {
            if (PhotonNetwork.isMasterClient)
            {
                photonView.RPC("RpcPickModel", PhotonTargets.All);
            }
        }

        [PunRPC]
        public void RpcPickModel()
        {
            if (Server.IsClient)
            {
                CreateOrUpdateModel();
            }
        }

        /// <summary>
        /// Rebuilds the visible unit: removes old model children, recalculates actions, sets the
        /// unit radius by type, instantiates and wires a new model and its animator, colours
        /// particles, copies the collider once, records the starting pose, registers a prophet with
        /// its player, collects renderers and corners, hides renderers while fog of war is on, and
        /// finally pushes the Person data to other peers.
        /// </summary>
        public void CreateOrUpdateModel()
        {
            if (PersonType == EPersonType.Unknown)
            {
                // An unknown type is only logged; model creation continues.
                Debug.LogError("Unknown person type");
            }

            if (_personType == EPersonType.WarMachine ||
                _personType == EPersonType.AscendedOne)
            {
                fakeShadow.transform.localScale = Vector3.one * GameMechanicsParameters.sizes.AOAndWMFakeShadowScale;
            }

            if (_isFlying)
            {
                SetShadows(false);
            }

            ClearModelChildren();

            RecalculateActions();

            if (PersonType == EPersonType.AscendedOne ||
                PersonType == EPersonType.WarMachine)
            {
                radius = 4f;
                UpdateSelectParticle();
            }
            else if (PersonType == EPersonType.Turret)
            {
                radius = 4f;
                InitializeRangeIndicator();
                RangeIndicator.gameObject.SetActive(false);
            }
            else
            {
                radius = 1.5f;
            }

            GetComponent<UnitComponent>().radius = radius;

            //Instatiating model where needed
            GameObject model = InstantiateModel();

            _currentModel = model.GetComponent<ModelInfo>();
            TryToOverrideRotatingObject();

            //Model animator and other fields
            MainAnimator = model.GetComponentInChildren<Animator>();
            //Particles on different stuff
            PickCorrectParticles();

            //Collider
            if (_capsuleCollider == null)
            {
                // The collider is copied from the first model only; later models keep that root
                // collider.
                CopyColliderFromModel();
            }

            StartingPosition = transform.position;
            _startingRotation = transform.rotation;

            //If prophet -> lets just add him to Cult.player.prophet
            if (IsProphet)
            {
                Cult.player.prophet = this;
                MovementCommander.Stop();
            }

            RenderersAddition();
            ModelCornersUpdate();

            IsShownForLocalPlayer = false;
            foreach (var r in renderers)
            {
                r.enabled = !GameMechanics.FogOfWar;
            }

            AnimatorCullingActivison();

            _modelWasPicked = true;
            _modelColliderNeeded = true;

            BloodManagerSetParent();

            SyncPerson();
        }

        private void ClearModelChildren()
        {
            foreach (Transform child in model.transform)
            {
                Destroy(child.gameObject);
            }
        }

        private void BloodManagerSetParent()
        {
            var spineChild = GetBloodProjectorParent(model);
            if (bloodManager != null)
            {
                // Blood decals follow the first matching spine bone when one is found, otherwise
                // the unit's root.
                bloodManager.transform.SetParent(spineChild != null ? spineChild : transform);
            }
        }
        
        /// <summary>
        /// Animators on the model stop updating entirely while off screen.
        /// </summary>
        private void AnimatorCullingActivison()
        {
            Animator[] animators = model.GetComponentsInChildren<Animator>();
            foreach (var animator in animators)
            {
                animator.cullingMode = AnimatorCullingMode.CullCompletely;
            }
        }

        /// <summary>
        /// Rebuilds corner markers from the new model, points them back at this unit and registers
        /// them with marquee selection when visible.
        /// </summary>
        private void ModelCornersUpdate()
        {
            ModelCorners.Clear();
            ModelCorners = transform.GetComponentsInChildren<ModelCorner>().ToList();
            foreach (var corner in ModelCorners)
            {
                corner.myObj = this;
                if (IsVisible)
                {
                    CGC.i.marqueeSelection.FillAllUnits(corner.transform);
                }
            }
        }

        private void RenderersAddition()
        {
            var renderersArray = model.GetComponentsInChildren<Renderer>();
            AddToRenderers(renderersArray, false);

            for (int i = 0; i < TurnOffWhenInvisible.Count; i++)
            {
                if (TurnOffWhenInvisible[i] != null)
                {
                    renderersArray = TurnOffWhenInvisible[i].GetComponentsInChildren<Renderer>();
                    AddToRenderers(renderersArray, false);
                }
            }
        }

        /// <summary>
        /// Uses the raw-type descriptor, so a WomanCitizen keeps her own models. The model is
        /// parented under personModel and reset to local zero, gets a render hook on its first
        /// renderer, and its corpse manager, if any, is pointed back at this unit.
        /// </summary>
        private GameObject InstantiateModel()
        {
            var goToSpawn = PickRoleModel(TruePersonTypeDescriptor);

            var spawned = Instantiate(goToSpawn, transform.position, transform.rotation, personModel.transform);
            spawned.GetComponentInChildren<Renderer>().gameObject.AddComponent<OnRenderObjectFromChild>();
            spawned.transform.localPosition = Vector3.zero;
            spawned.transform.localRotation = Quaternion.identity;
            var corpseManager = spawned.GetComponent<CorpseManager>();
            if (corpseManager != null)
            {
                corpseManager.mainObject = this;
            }
            if (PersonType == EPersonType.ScanningDrone)
            {
                spawned.transform.localPosition = new Vector3(0f, FIGHTER_SUICIDE_PARTICLE_DESPAWN_TIME, 0f);
            }

            return spawned;
        }

        /// <summary>
        /// Prophets pick the Blue or Red model by team colour, with any other colour using the Red
        /// model. Other types pick uniformly from the descriptor's list; the integer Random.Range
        /// excludes its upper bound, so with 3 models the index is 0, 1 or 2. An empty list is
        /// logged and null returned.
        /// </summary>
        private GameObject PickRoleModel(PersonTypeDescriptor personTypeDescriptor)
        {
            GameObject goToSpawn;
            if (personTypeDescriptor.type == EPersonType.Prophet)
            {
                switch (this.Cult.player.PlayerColor)
                {
                    case PlayersControler.TeamColor.Blue:
                        goToSpawn = personTypeDescriptor.BlueModel;
                        break;
                    case PlayersControler.TeamColor.Red:
                        goToSpawn = personTypeDescriptor.RedModel;
                        break;
                    default:
                        goToSpawn = personTypeDescriptor.RedModel;
                        break;
                }
            }
            else
            {
                if (personTypeDescriptor.models.Count == 0)
                {
                    Debug.LogError(string.Format("there is no defined model for{0}", personTypeDescriptor.DisplayedName));
                    return null;
                }
                var random = UnityEngine.Random.Range(0, personTypeDescriptor.models.Count);
                goToSpawn = personTypeDescriptor.models[random];
            }
            return goToSpawn;
        }

        Transform GetBloodProjectorParent(GameObject model)
        {
            Transform result = SearchChildrenRecursive(model.transform, "spine");
            return result;
        }

        Transform SearchChildrenRecursive(Transform parent, string boneName)
        {
            Transform result = null;
            foreach (Transform child in parent)
            {
                if (child.name.ToLower().Contains(boneName))
                {
                    result = child;
                    break;
                }
                else if (child.childCount > 0)
                {
                    result = SearchChildrenRecursive(child, boneName);
                    break;
                }
            }
            return result;
        }

        private void BuildParticlesArray()
        {
            // Once allocated the array is non-null, so PickCorrectParticles does not rebuild it on
            // later calls.
            _particlesArray = new GameObject[CGC.i.PlayersControler.players.Length, 3];

            foreach (var player in CGC.i.PlayersControler.players)
            {
                if (SelectParticle != null)
                {
                    SelectParticle.transform.localPosition = new Vector3(0f, 0f, 0f);
                    AddToRenderers(SelectParticle.GetComponentsInChildren<Renderer>(), false);
                }
            }
        }

        /// <summary>
        /// Recolours the hover and selection visuals for the current owner: Red uses the purple
        /// set, Blue the green set, anything else neutral. The projector material is cloned first
        /// so the colours apply to this unit only, and scales are then set for the larger or hero
        /// types.
        /// </summary>
        public override void PickCorrectParticles()
        {
            if (_particlesArray == null)
            {
                BuildParticlesArray();
            }

            if (onMouseOverParticle)
            {
                var onMouseRenderers = onMouseOverParticle.GetComponentsInChildren<Renderer>();
                Color color = Color.white;
                if (Cult.player.PlayerColor == PlayersControler.TeamColor.Red)
                {
                    color = GameMechanicsParameters.colors.onMouseOverParticleColors.playerPurpleColor;
                }
                else if (Cult.player.PlayerColor == PlayersControler.TeamColor.Blue)
                {
                    color = GameMechanicsParameters.colors.onMouseOverParticleColors.playerGreenColor;
                }
                else
                {
                    color = GameMechanicsParameters.colors.onMouseOverParticleColors.playerNeutralColor;
                }

                foreach (var rendererComponent in onMouseRenderers)
                {
                    rendererComponent.material.SetColor("_Color", color);
                }
                
                switch (PersonType)
                {
                    case EPersonType.AscendedOne:
                        onMouseOverParticle.gameObject.transform.localScale = Vector3.one * GameMechanicsParameters.sizes.ascendantOneOMOParticleScale;
                        break;
                    case EPersonType.Prophet:
                        onMouseOverParticle.gameObject.transform.localScale = Vector3.one * GameMechanicsParameters.sizes.prophetOMOParticleScale;
                        break;
                    case EPersonType.Eljon:
                        onMouseOverParticle.gameObject.transform.localScale = Vector3.one * GameMechanicsParameters.sizes.prophetOMOParticleScale;
                        break;
                    case EPersonType.DefenderOfFaith:
                        onMouseOverParticle.gameObject.transform.localScale = Vector3.one * GameMechanicsParameters.sizes.defenderOMOParticleScale;
                        break;
                    case EPersonType.Penitent:
                        onMouseOverParticle.gameObject.transform.localScale = Vector3.one * GameMechanicsParameters.sizes.penitentOMOParticleScale;
                        break;
                    default:
                        break;
                }
            }

            var newMaterial = new Material(SelectParticle.GetComponent<Projector>().material);
            SelectParticle.GetComponent<Projector>().material = newMaterial;

            Color chosenColorMain = GameMechanicsParameters.colors.selectedParticleColors.playerPurpleColor;
            Color chosenColorSecondary = GameMechanicsParameters.colors.selectedParticleColors.playerGreenColor;
            Color chosenColorNeutral = GameMechanicsParameters.colors.selectedParticleColors.playerNeutralColor;

            if (Cult.player.PlayerColor == PlayersControler.TeamColor.Red)
            {
                var playerParticleMaterial = SelectParticle.GetComponent<Projector>().material;
                playerParticleMaterial.SetColor("_MainColor", chosenColorMain);
                playerParticleMaterial.SetColor("_SecondaryColor", chosenColorMain);
                SelectParticle.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", chosenColorMain);
            }

            if (Cult.player.PlayerColor == PlayersControler.TeamColor.Blue)
            {
                var playerParticleMaterial = SelectParticle.GetComponent<Projector>().material;
                playerParticleMaterial.SetColor("_MainColor", chosenColorSecondary);
                playerParticleMaterial.SetColor("_SecondaryColor", chosenColorSecondary);
                SelectParticle.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", chosenColorSecondary);
            }

            if (Cult.player.PlayerColor == PlayersControler.TeamColor.White)
            {
                var playerParticleMaterial = SelectParticle.GetComponent<Projector>().material;
                playerParticleMaterial.SetColor("_MainColor", chosenColorNeutral);
                playerParticleMaterial.SetColor("_SecondaryColor", chosenColorNeutral);
                SelectParticle.GetComponentInChildren<Renderer>().material.SetColor("_TintColor", chosenColorNeutral);
            }

            switch (PersonType)
            {
                case EPersonType.AscendedOne:
                case EPersonType.WarMachine:
                    SelectParticle.GetComponent<Projector>().gameObject.transform.localScale = Vector3.one * GameMechanicsParameters.sizes.AOAndWMSelectParticleScale;
                    SelectParticle.GetComponent<Projector>().orthographicSize = GameMechanicsParameters.sizes.AOAndWMSelectProjectorParticleScale;
                    break;
                case EPersonType.Prophet:
                case EPersonType.Eljon:
                    SelectParticle.GetComponent<Projector>().gameObject.transform.localScale = Vector3.one * GameMechanicsParameters.sizes.prophetSelectParticleScale;
                    break;
                case EPersonType.DefenderOfFaith:
                    SelectParticle.GetComponent<Projector>().gameObject.transform.localScale = Vector3.one * GameMechanicsParameters.sizes.defenderSelectParticleScale;
                    break;
                case EPersonType.Penitent:
                    SelectParticle.GetComponent<Projector>().gameObject.transform.localScale = Vector3.one * GameMechanicsParameters.sizes.penitentSelectParticleScale;
                    break;
                default:
                    break;
            }

            if (PersonType == EPersonType.AscendedOne)
            {
                if (membershipParticle.GetComponentInChildren<ParticleSystem>())
                {
                    membershipParticle.GetComponentInChildren<ParticleSystem>().gameObject.transform.localScale = new Vector3(GameMechanicsParameters.sizes.ascendantOneMembershipParticleScale, GameMechanicsParameters.sizes.ascendantOneMembershipParticleScale, GameMechanicsParameters.sizes.ascendantOneMembershipParticleScale);
                }
            }
        }

        /// <summary>
        /// Moves the model's capsule onto the root: the ratio of the two lossy X scales converts
        /// size into root space, for example a child at scale 2 under a root at 1 turns radius 0.3
        /// into 0.6. The source collider is destroyed so only one capsule remains.
        /// </summary>
        void CopyColliderFromModel()
        {
            var sourceCollider = GetComponentInChildren<CapsuleCollider>();
            _capsuleCollider = gameObject.AddComponent<CapsuleCollider>();

            float scaleMultiplier = sourceCollider.gameObject.transform.lossyScale.x / transform.lossyScale.x;
            _capsuleCollider.radius = sourceCollider.radius * scaleMultiplier;
            _capsuleCollider.center = sourceCollider.center * scaleMultiplier;
            _capsuleCollider.height = sourceCollider.height * scaleMultiplier;
            _capsuleCollider.direction = sourceCollider.direction;
            Destroy(sourceCollider);
            _normalCapsuleColliderRadius = _capsuleCollider.radius;
        }

        /// <summary>
        /// The blast damage is Strength rounded up. A following cyberdog dies with the bomber, the
        /// unit enters CommitSuicide and loses its model, and only the master calls Die.
        /// </summary>
        internal override void Detonate()
        {
            //making detonate "set" -> of a fighter suicide thing
            GameObject spawnedParticle = SpawnInPositionAndLaterDespawn(PrefabsManager.Particles.FighterSuicide, FIGHTER_SUICIDE_PARTICLE_DESPAWN_TIME);
            ExplosionKill explosionKill = spawnedParticle.GetComponent<ExplosionKill>();
            float dmgBlast = personStats.Strength;

            if (bombersDog != null && bombersDog.isFollowingBomber)
            {
                bombersDog.Die();
            }

            explosionKill.caster = this;
            explosionKill.Explode(Mathf.CeilToInt(dmgBlast));

            StateMachine.ChangeState(new CommitSuicide());
            Destroy(model.gameObject);
            //let him die
            if (PhotonNetwork.isMasterClient)
            {
                Die();
            }
        }

        /// <summary>
        /// Reached through an RPC; only the master detonates.
        /// </summary>
        [PunRPC]
        private void CmdWaitForDetonation()
        {
            if (PhotonNetwork.isMasterClient)
            {
                Detonate();
            }
        }


        /// <summary>
        /// Counts down 5, 4, 3, 2, 1 with 0.8 seconds between texts, about 4 seconds in all, then
        /// detonates and clears the handle.
        /// </summary>
        private IEnumerator WaitForDetonation()
        {
            for (int i = 5; i > 0; i--)
            {
                CGC.i.FloatingTextManager.SyncCreateText(transform.position, string.Format("{0}!", i), Color.white);
                yield return new WaitForSeconds(0.8f);
            }
            Detonate();
            _waitForDetonation = null;
        }

        /// <summary>
        /// The master serialises the whole Person to JSON and sends it to every other peer, where
        /// RpcSyncPersonDescription merges it with UpdateVals.
        /// </summary>
        public void SyncPerson()
        {
            if (PhotonNetwork.isMasterClient)
            {
                _personDescriptor = JsonUtility.ToJson(person);
                photonView.RPC("RpcSyncPersonDescription", PhotonTargets.Others, _personDescriptor);
            }
        }

        /// <summary>
        /// Models flagged to override rotation provide their own object to turn; otherwise the
        /// unit's root is turned.
        /// </summary>
        private void TryToOverrideRotatingObject()
        {
            if (_currentModel != null)
            {
                if (_currentModel._overrideRotatingObject)
                {
                    ObjectToRotate = _currentModel.overridingRotationObject;
                }
            }
        }

        [PunRPC]
        private void RpcSyncPersonDescription(string newDesc)
        {
            if (Server.IsClient)
            {
                _personDescriptor = newDesc;
                var desc = JsonUtility.FromJson<Person>(newDesc);
                person.UpdateVals(desc);
            }
        }

        /// <summary>
        /// Resolves the cult by name on client peers and joins the first player whose cult matches;
        /// no match leaves the cult unchanged.
        /// </summary>
        [PunRPC]
        public void RpcjoinCult(string name)
        {
            if (Server.IsClient)
            {
                for (int i = 0; i < CGC.i.PlayersControler.players.Length; ++i)
                {
                    if (CGC.i.PlayersControler.players[i] != null && CGC.i.PlayersControler.players[i].Cult.cultName == name)
                    {
                        DoLocalJoinCultThinge(CGC.i.PlayersControler.players[i].Cult);
                        return;
                    }
                    if (CGC.i.PlayersControler.players[i] == null)
                    {
                        Debug.Log("test");
                    }
                }
            }
        }

        /// <summary>
        /// Applies the cult through the property, and for a non-neutral cult refreshes the Photon
        /// RPC cache and ends the conversion and neutral modifiers before recolouring particles.
        /// </summary>
        private void DoLocalJoinCultThinge(Cult c)
        {
            this.Cult = c;
            if (this.Cult != global::Cult.Cult.NeutralCult())
            {
                photonView.RefreshRpcMonoBehaviourCache();
                StopModifier(ModifierDescriptor.EModifierType.DuringConvert);
                StopModifier(ModifierDescriptor.EModifierType.Neutral);
            }
            PickCorrectParticles();
        }

        /// <summary>
        /// Pathing priority is 5 for prophets, or 1 on client builds; 4 for the local team, 3 for
        /// enemies and 2 otherwise. A unit not in siege mode enters JustConvertedState before the
        /// cult is applied. The master then tells other peers to join by cult name, and the
        /// avoidance masks are chosen from the new team.
        /// </summary>
        public void JoinCult(Cult newCult)
        {
            if (MovementCommander == null)
            {
                Init();
            }
            if (IsProphet)
            {
                _pathOptionsComponent.pathingPriority = (GameFlowController.i.versionSettings.BuildType == EBuildType.Client) ? 1 : 5;
            }
            else if (newCult.IsLocalPlayerTeam)
            {
                _pathOptionsComponent.pathingPriority = 4;
            }
            else if (newCult.IsEnemy)
            {
                _pathOptionsComponent.pathingPriority = 3;
            }
            else
            {
                _pathOptionsComponent.pathingPriority = 2;
            }
            UpdateMembershipMaterialColor(newCult);

            if (!actionSettings.IsInSiegeMode)
            {
                StateMachine.ChangeState(new JustConvertedState());
            }
            
            DoLocalJoinCultThinge(newCult);
            UpdateMembershipMaterialColor(newCult);
            if (PhotonNetwork.isMasterClient)
            {
                photonView.RPC("RpcjoinCult", PhotonTargets.Others, newCult.cultName);
            }
            if (this.Cult != global::Cult.Cult.NeutralCult())
            {
                unitComponent.attributes = (AttributeMask)1;
            }
            ChooseCorrectAttribute();
        }

        private void UpdateMembershipMaterialColor(Cult c)
        {
            var mat = membershipParticle.GetComponent<Renderer>().material;
            if (c == CGC.i.PlayersControler.localPlayer.Cult)
            {
                mat.SetColor("_TintColor", GameMechanicsParameters.colors.purpleMembershipColor);

            }
            else if (c == global::Cult.Cult.NeutralCult())
            {
                mat.SetColor("_TintColor", GameMechanicsParameters.colors.neutralMembershipColor);

            }
            else
            {
                mat.SetColor("_TintColor", GameMechanicsParameters.colors.greenMembershipColor);
            }
        }

        /// <summary>
        /// The Person and its back reference are created before base.Awake so the base already sees
        /// MapObject. CleanupParticles is subscribed here, so every target change stops healing or
        /// converting effects on the old target.
        /// </summary>
        protected override void Awake()
        {
            person = new Person();
            person.pObj = this;
            MapObject = person;
            maxAttachedPeople = 999;
            actionSettings = new ActionSettings(this);
            _pathOptionsComponent = GetComponent<PathOptionsComponent>();
            CreateAndInitializeBars();
            OnBeforeTargetChanged += CleanupParticles;
            base.Awake();
        }

        private void CleanupParticles(OnMapObject thisObject)
        {
            StopInteractingWithTarget();
            DespawnConvertingParticles();
        }

        protected override void CreateAndInitializeBars()
        {
            var unitBars = Instantiate(PrefabsManager.UI.bars.unitBars);
            AddChildrenImagesToFogOfWar(unitBars);
            unitBars.Initialize(this);
        }

        /// <summary>
        /// Fetches the components that the Person wraps; both MovementCommander and StateMachine
        /// read through person, so they are null until this runs.
        /// </summary>
        public override void Init()
        {
            base.Init();
            modifierController = GetComponent<ModifierController>();
            person.stateMachine = GetComponent<PersonStateMachine>();
            person.movementCommander = GetComponent<MovementCommander>();
            person.targetChooser = GetComponent<TargetChooser>();
            person.spatialAwareness = GetComponent<SpatialAwareness>();
            _utilityAi = GetComponent<UtilityAIComponent>();
            _aiClients = _utilityAi.clients;
            if (netId != 0 && !PhotonNetwork.offlineMode)
            {
                // Staggers periodic work between units. Online, a netId of 12345 gives 45 / 1000 =
                // 0.045; offline, with 37 persons already listed it gives 0.37. CustomUpdate turns
                // this into a tick of 0.1 + 0.02 × pivot seconds.
                sleepPivot = (netId % 100) / 1000f;
            }
            else
            {
                sleepPivot = 0.01f *(CGC.i.PersonManager.Persons.Count % 100);
            }
            _buildingRange = PrefabsManager.Particles.BuildingRange;
        }

        /// <summary>
        /// Copies rebirth, robotic and flying flags, forces stats from the descriptor, and rebuilds
        /// the fog revealer with the new vision range.
        /// </summary>
        internal override void InitializeFromDescriptor()
        {
            base.InitializeFromDescriptor();
            canHeroRebornInMe = PersonTypeDescriptor.canProphetReborn;
            isRobotic = PersonTypeDescriptor.isRobotic;
            IsFlying = PersonTypeDescriptor.isFlying;
            SetStats();
            VisionRange = personStats.VisualRange;
            InitializeFoWRevealerFromDescriptor();
        }

        /// <summary>
        /// Uses the raw-type descriptor; the miniature icon is kept only when the descriptor
        /// supplies one.
        /// </summary>
        protected override void SetFace(OnMapObjectDescriptor mapObjectDescriptor = null)
        {
            var personTypeDescriptor = TruePersonTypeDescriptor;
            base.SetFace(personTypeDescriptor);
            if (personTypeDescriptor.miniatureIcon != null)
            {
                _miniatureIcon = personTypeDescriptor.miniatureIcon;
            }
        }

        void Start()
        {
            // Get unique name for skill
            name = $"{name} {LevelControl.personObjectCount++}";
            // Non-master peers drop the physic material from the collider.
            if (!PhotonNetwork.isMasterClient)
            {
                GetComponent<Collider>().material = null;
            }
            
            _instantiateParent = CGC.i.parents.instantiateParent;
        }

        private void DespawnConstantStandParticles()
        {
            DespawnParticle(ref earningParticle);
            DespawnParticle(ref healerParticle);
            DespawnParticle(ref prayTrailsVFX);
            StopInteractingWithTarget();
        }

        /// <summary>
        /// Returns the particle to the pool and nulls the caller's field through ref, so a second
        /// call is harmless.
        /// </summary>
        private void DespawnParticle(ref GameObject particle)
        {
            if (particle != null)
            {
                PoolManager.Despawn(particle);
                particle = null;
            }
        }

        private void DespawnParticle<T>(ref T particle)
            where T : Component
        {
            if (particle != null)
            {
                PoolManager.Despawn(particle);
                particle = null;
            }
        }

        private void StopInteractingWithTarget()
        {
            if (Target != null)
            {
                Target.StopHealing(this);
                Target.StopBeingConverted(this);
            }
        }

        /// <summary>
        /// World updates run only once the network scene is launched. Fog work runs every frame;
        /// the throttled block runs for living units except idle neutral citizens; the component
        /// ticks after it run whenever each component is enabled.
        /// </summary>
        public override void CustomUpdate()
        {
            base.CustomUpdate();
            _timer += Time.deltaTime;
            if (CGC.i.NetworkSceneLauncher.gameLaunched)
            {
                FogOfWarWork();
                if (ShouldUpdateOptimization())
                {
                   StateMachineWork();
                   Cooldowns();
                   UpdateApproachedAction();
                   UpdatePassives();
                   UpdateCyberDogSpawn();


                    // Example: with a pivot of 0.37 the block runs every 0.1074 seconds; the
                    // counter below fires every sixth run, roughly every 0.65 seconds.
                    if (CGC.time - _lastTime >= (0.1f + 0.02f*sleepPivot))
                    {
                        _lastTime = CGC.time;
                        _lastPosition = transform.position;
                        if (PersonType != EPersonType.Unknown)
                        {
                            _timesCount++;
                            if (_timesCount > 5)
                            {
                                _timesCount = 0;
                                //then, if he has a target and his target is no longer proper target - he is loosing it
                                if (person.pObj.Target != null && !IsProperTarget(Target))
                                {
                                    Target = null;
                                }

                                // If people has "disparity" problems - it can have no model or animator - reinitailizing it in this cases.
                                if (!_dontSpawnNewModel)
                                {
                                    if (MainAnimator == null)
                                    {
                                        CreateOrUpdateModel();
                                    }
                                }
                                CheckCurrentBoundPoint();
                                if (PersonType == EPersonType.Cyberdog)
                                {
                                    DogBehaviour();
                                }
                            }
                        }
                        else if (PhotonNetwork.isMasterClient)
                        {
                            Debug.LogError("persontype is unknown on server!!!");
                        }
                    }
                }

                if (MovementCommander.enabled)
                {
                    MovementCommander.UpdateMe();
                }
                if (TargetChooser.enabled)
                {
                    TargetChooser.UpdateMe();
                }
                if (StateMachine.enabled)
                {
                    StateMachine.UpdateMe();
                }
                if (_borderIndicator != null && _borderIndicator.enabled)
                {
                    _borderIndicator.CustomUpdate();
                }
                if (modifierController.enabled)
                {
                    modifierController.CustomUpdate();
                }
                foreach (var updateableBehaviour in _updateableBehaviours)
                {
                    updateableBehaviour.CustomUpdate();
                }
            }
        }

        internal override void ChangeFightMode()
        {
            IsInFightMode = !IsInFightMode;
            person.SetDefaultActiveInteraction();
            CGC.i.PersonPanelControl.QueuePanelRefresh();
        }

        /// <summary>
        /// Dead units are skipped. A neutral ModelCitizen is only updated while patrolling or on an
        /// IdiotStrategy; every other unit is always updated.
        /// </summary>
        private bool ShouldUpdateOptimization()
        {
            bool notNeutralCivilian = !(PersonType == EPersonType.ModelCitizen && Cult.IsNeutral);
            bool notOnlyIdle = notNeutralCivilian
                               || person.ActiveStrategy is PatrolStrategy
                               || person.ActiveStrategy is IdiotStrategy;
            return !IsDead() && notOnlyIdle;
        }

        private void StateMachineWork()
        {
			// Skipped while story time is paused unless this unit cannot be paused.
			if (!CGC.i.StoryControler.timePaused || cannotBePaused) 
            {
                person.ActiveStrategy.CustomUpdate();
                ValidateTargetAndInteraction();
                
                // In range with a clear line and standing still, the interaction state activates
                // and its time is stamped for IsInteracting. A blocked line deactivates it and
                // stamps the search time, and for 0.5 seconds after that the unit re-paths toward
                // the target if its strategy allows.
                if (Target != null && CanIDoThistToYou(Target, person.ActiveInteraction))
                {
                    //if object is in range
                    if (IsObjectInRange(Target))
                    {
                        if (ObjectInLineOfSight(Target))
                        {
                            if (!IsMoving)
                            {
                                StateMachine.Activate();
                                _timeFromLastActiveState = Time.timeSinceLevelLoad;
                            }
                        }
                        else
                        {
                            StateMachine.Deactivate();
                            seekingForLineOfSightTime = CGC.time;
                        }
                        if (CGC.time - seekingForLineOfSightTime < 0.5f && person.ActiveStrategy.ApproachTargetOutOfLineOfSight)
                        {
                            TrySetNewDestinationToTargetIfNotInLineOfSight();
                        }
                    }
                    else
                    {
                        var targetPosition = Target.Position;
                        targetPosition.y = Position.y;
                        var flatDistance = (targetPosition - Position).sqrMagnitude;
                        // Out of activation range the state is only dropped beyond the larger
                        // deactivation range. Example: activation 10 and deactivation 12 means a
                        // unit at 11 keeps whatever state it had.
                        if (flatDistance > InteractionDeactivationRange(Target) * InteractionDeactivationRange(Target))
                        {
                            StateMachine.Deactivate();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-paths toward the target at most once per lazyTryToSetDestination seconds.
        /// </summary>
        private void TrySetNewDestinationToTargetIfNotInLineOfSight()
        {
            if (CGC.time - _lastTimeSetNewDestinationForLineOfSight > TimePeriods.lazyTryToSetDestination)
            {
                _lastTimeSetNewDestinationForLineOfSight = CGC.time;
                MovementCommander.NewDestination(Target.Position);
            }
        }

        /// <summary>
        /// When the target fails validation: an ordered earn or pray loses its order and the unit
        /// stops; a target-dependent AI order without a squad is dropped for a retreat to the HQ;
        /// an attack-to-position strategy only re-targets; everything else refreshes strategy and
        /// re-targets. Non-order cases reach the branches in that priority.
        /// </summary>
        private void ValidateTargetAndInteraction()
        {
            //If this person has a target but target without any interaction and enemy and ally does not have any interaction.
            if (Target != null && IsInvalidTargetInteractionOrFow(Target))
            {
                bool shouldStopWorkingWithObject = false;
                if (!AutoTargeting)
                {
                    if (person.OrderInteraction != null)
                    {
                        var activeInteraction = person.ActiveInteraction.InteractionType;
                        if (activeInteraction == Interaction.Interactions.Earn || activeInteraction == Interaction.Interactions.Pray)
                        {
                            shouldStopWorkingWithObject = true;
                        }
                        person.OrderInteraction = null;
                    }
                }

                if (AiTargetDependentOrder && myAiSquad == null) 
                {
                    AIOrder = AI.OrderType.None;
                    UseAction(ActionBase.PossibleActions.RetreatToHQAction);
                }
                else if (shouldStopWorkingWithObject)
                {
                    MovementCommander.Stop();
                    person.SetDefaultStrategy();
                }
                else if (person.ActiveStrategy.StrategyType == Strategy.PossibleStrategies.AttackToPositionStrategy)
                {
                    ReTarget();
                }
                else
                {
                    RefreshStrategyAndReTarget();
                }
            }
        }

        internal bool IsInvalidTargetInteractionOrFow(OnMapObject target)
        {
            return !IsTargetInteractionAndFowValid(target);
        }

        /// <summary>
        /// A target is valid when alive, allowed for the active interaction, not hidden, and
        /// visible to this player through fog.
        /// </summary>
        internal bool IsTargetInteractionAndFowValid(OnMapObject target)
        {
            return !target.IsDead() 
                && ValidateInteraction(target) 
                && !target.HasHiddenIdentity
                && FogOfWarValidation(target);
        }

        private bool ValidateInteraction(OnMapObject target)
        {
            return CanIDoThistToYou(target, ActiveInteraction) && ActiveInteraction.IsTargetValid(target);
        }

        /// <summary>
        /// For aggressive civilians do not block fight with targets in UndergroundFow
        /// </summary>
        private bool FogOfWarValidation(OnMapObject target)
        {
            return (person.ActiveStrategy is AggressiveCivilianStrategy) 
                || CGC.i.IsPositionRevealedByFaction(target.Position, Cult.player);
        }

        /// <summary>
        /// Return whether player can see target or not (with consideration to cover)
        /// </summary>
        internal bool ObjectInLineOfSight(OnMapObject target)
        {
            bool inLineOfSight = true;

            if (target != null)
            {
                // Only interaction ranges above 20 are checked; shorter ones always count as in
                // line. The ray is cast horizontally at height 5 toward the target over the flat
                // distance, and the line is blocked when the first blocking hit belongs to a
                // different map object.
                if (person.pObj.InteractionActivationRange(target) > 20f)
                {
                    Vector3 myPos = transform.position;
                    Vector3 distanceVector = target.transform.position - transform.position;
                    myPos.y = 5f;
                    distanceVector.y = 0f;
                    bool inLine = Physics.Raycast(myPos, distanceVector, out _inLineHit, distanceVector.magnitude,
                        GameFlowController.i.GameMechanicsParameters.layers.blockingLayers);
                    if (inLine && _inLineHit.transform.GetComponentInParent<OnMapObject>() != target)
                    {
                        inLineOfSight = false;
                    }
                }
            }
            return inLineOfSight;
        }

        public void OnWillRenderModelOfThisObject()
        {
        }

        /// <summary>
        /// Keys are SavingID plus a field suffix. The target is saved as its SavingID or the text
        /// null, and the destination and position as separate floats.
        /// </summary>
        public override void Save(ES3File writer)
        {
            base.Save(writer);

            writer.Save(string.Format("{0}target", SavingID), DoesntHaveTarget ? "null" : Target.SavingID);
            writer.Save(string.Format("{0}orderTargeting", SavingID), OrderTargeting);
            writer.Save(string.Format("{0}blockAutoTargeting", SavingID), BlockAutoTargeting);
            writer.Save(string.Format("{0}name", SavingID), transform.name);

            var destination = this.MovementCommander.currentDestination;
            writer.Save(string.Format("{0}directionX", SavingID), destination.x);
            writer.Save(string.Format("{0}directionY", SavingID), destination.y);
            writer.Save(string.Format("{0}directionZ", SavingID), destination.z);
            writer.Save(string.Format("{0}persontype", SavingID), _personType);
            var myTransform = transform;
            var myPos = myTransform.position;
            writer.Save(string.Format("{0}positionX", SavingID), myPos.x);
            writer.Save(string.Format("{0}positionY", SavingID), myPos.y);
            writer.Save(string.Format("{0}positionZ", SavingID), myPos.z);
            writer.Save(string.Format("{0}transformRotation", SavingID), myTransform.rotation);
            writer.Save(string.Format("{0}Hp", SavingID), Hp);

            person.SavingID = string.Format("{0}Person", SavingID);
            person.Save(writer);

            SaveGameManager.Instance.SavePrimitiveData<PersonObject>(writer, this, null);

            StateMachine.Save(writer);
            
            actionSettings.SavingID = string.Format("{0}actionSettings", SavingID);
            actionSettings.Save(writer);
            
            // Some actions are used for constructing cooldowns at loading. If we leave same actions as separate,
            // game will construct two copies of the same action: 1 in MyActions, other one in cooldown's action field
            // That's why we keep reference to them and do not save these actions second time at cooldown
            int notParsedPromoteActionId = -1;
            int notParsedApproachedActionId = -1;

            // Every action gets its index stored in IdInPersonObject. Only the promote and
            // approached actions are saved in this loop, with their index under a separate key, so
            // loading can reuse one instance instead of making a copy per cooldown.
            for (int i = 0; i < MyActions.Count; i++)
            {
                ActionBase action = MyActions[i];
                action.SavingID = string.Format("{0}action{1}", SavingID, i);
                action.IdInPersonObject = i;
                if (PromoteAction == action)
                {
                    notParsedPromoteActionId = i;
                    action.Save(writer);
                    writer.Save($"{SavingID}PromoteActionId", notParsedPromoteActionId);
                }
                if (approachedAction == action)
                {
                    notParsedApproachedActionId = i;
                    action.Save(writer);
                    writer.Save($"{SavingID}approachedActionId", notParsedApproachedActionId);
                }
            }
            // The count is written first so loading knows how many cooldown entries follow. Each
            // cooldown records the index of its action, and that action is saved here only if the
            // loop above did not already save it.
            writer.Save(string.Format("{0}cooldowns", SavingID), cooldownsList.Count);
            for (int i = 0; i < cooldownsList.Count; i++)
            {
                Cooldown cooldown = cooldownsList[i];
                string cooldownKey = $"{SavingID}cooldown{i}";
                cooldown.SavingID = cooldownKey;
                int actionIdInPersonObject = cooldown.forAction.IdInPersonObject;
                if (actionIdInPersonObject != notParsedPromoteActionId && 
                    actionIdInPersonObject != notParsedApproachedActionId)
                {
                    MyActions[actionIdInPersonObject].Save(writer);
                }
                writer.Save($"{cooldownKey}action", actionIdInPersonObject);
                cooldown.Save((writer));
            }
        }

        /// <summary>
        /// After the loader runs, the story portrait is refreshed and, for a ComputerPlayer owner,
        /// the unit leaves enemy observations and its utility AI is enabled only under full AI
        /// control.
        /// </summary>
        public override void Load(ES3File reader)
        {
            base.Load(reader);
            IPersonLoader loader = SaveGameManager.Instance.PersonObjectLoader;
            loader.Load(reader, this);
            CGC.i.ListVisualizer.ActivateStoryPortrait(this, this.PersonType);
            ComputerPlayer computerPlayer = this.Cult.player as ComputerPlayer;
            if (computerPlayer != null)
            {
                computerPlayer.RemoveFromEnemyUnitObservations(this);
                _utilityAi.enabled = MapSettings.aiHasFullControll;
            }
        }

        /// <summary>
        /// Writes the target under a Target key read back by LoadReferences; without a target
        /// nothing is written and loading falls back to null.
        /// </summary>
        public void SaveReferences(ES3File writer)
        {
            if (Target != null)
            {
                writer.Save(string.Format("{0}Target", SavingID), Target.SavingID);
            }
        }

        /// <summary>
        /// References are resolved in a separate pass after all objects exist, so the target's
        /// SavingID can be found. The state machine loads here too, as its state acts on the
        /// persons it refers to, which must be loaded by then.
        /// </summary>
        public void LoadReferences(ES3File reader)
        {
            string loadedTarget = reader.Load(string.Format("{0}Target", SavingID), "null");
            if (loadedTarget != "null")
            {
                Target = CGC.i.PersonManager.FindOnMapObjectBySavingId(loadedTarget);
            }
            StateMachine.Load(reader);
        }

        public override void TurnOffAllRenderers()
        {
            var renderers = model.GetComponentsInChildren<Renderer>();
            foreach (var r in renderers)
            {
                r.enabled = false;
            }
        }

        /// <summary>
        /// Uses the flat distance to the action target and squared ranges. The line-of-sight check
        /// is skipped when the activation distance is below minDistanceForLineOfSightCheck. When
        /// ready, movement and the order strategy are dropped, the action runs once and the pending
        /// action is cleared.
        /// </summary>
        private void UpdateApproachedAction()
        {
            if (approachedAction != null)
            {
                Vector3 targetPosition = approachedAction.TargetOfActionPosition;
                targetPosition.y = transform.position.y;

                bool isWithinActivationRange = (targetPosition - transform.position).sqrMagnitude < approachedAction.activationDistance * approachedAction.activationDistance;
                bool isNotCloseOrCanSeeObject = approachedAction.activationDistance < Distances.minDistanceForLineOfSightCheck || ObjectInLineOfSight(approachedAction.targetOfAction);
                bool isReadyToUseAction = isWithinActivationRange && isNotCloseOrCanSeeObject;
                
                if (isReadyToUseAction)
                {
                    MovementCommander.Stop();
                    person.OrderStrategy = null;
                    approachedAction.TryToExecute();
                    approachedAction = null;
                }
            }
        }

        /// <summary>
        /// The regeneration timer advances only when the dogma is unlocked, and healing skips full
        /// HP or a zero gain. Prophets add passive faith, counted toward stats and the player's
        /// collected total. A pending post-conversion wait sends the unit to the HQ once it
        /// expires.
        /// </summary>
        void UpdatePassives()
        {
            if (CGC.time - _lastTimePassiveHeal > TimePeriods.PassiveHealInterval)
            {
                if (Cult.player.DogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.GlobalUnitsRegenPassive))
                {
                    _lastTimePassiveHeal = CGC.time;
                    int passiveHealthGain = GameMechanicsParameters.personStatistics.PassiveHealthGain;
                    //if i have hp and health points is more than 0, lets get it.
                    if (Hp < MaxHp && passiveHealthGain != 0)
                    {
                        GetHealth(passiveHealthGain);
                    }
                }
            }
            if (IsProphet)
            {
                if (CGC.time - _lastTimePassiveFaithIncome > TimePeriods.prophetPassiveFaith)
                {
                    _lastTimePassiveFaithIncome = CGC.time;
                    int faithGeneration = EconomyParameters.prophetPassiveFaithGeneration;
                    ContainingFaith += faithGeneration;
                    if(IsLocalPlayerFaction)
                    {
                        Achievements.IncrementStats(EStats.FaithGenerated, faithGeneration);
                    }

                    Cult.player.IncrementFaithCollected(faithGeneration);
                }
            }
            if (_beforeWaitNearBuildingStrategy > 0)
            {
                if (CGC.time - _beforeWaitNearBuildingStrategy > TimePeriods.waitBeforeGoToTheBuilding)
                {
                    _beforeWaitNearBuildingStrategy = 0;
                    UseAction(ActionBase.PossibleActions.RetreatToHQAction);
                }
            }
        }

        /// <summary>
        /// Fires once: the flag is cleared before spawning so a spawn cannot repeat.
        /// </summary>
        void UpdateCyberDogSpawn()
        {
            if (_waitingForCyberDogSpawn && _timer >= _newCyberDogSpawnTime)
            {
                _waitingForCyberDogSpawn = false;
                MakeNewCyberDoge();
            }
        }

        /// <summary>
        /// On the master, the player is marked defeated and the team HQ dies once every player of
        /// the team is defeated; other peers send the request to the master.
        /// </summary>
        internal void PlayerDefeated()
        {
            if (PhotonNetwork.isMasterClient)
            {
                Cult.player.defeated = true;
                if (Cult.player.Team.AllPlayersDefeated())
                {
                    Cult.player.Team.Hq.Die();
                }
            }
            else
            {
                photonView.RPC("CmdPlayerDefeated", PhotonTargets.MasterClient);
            }
        }
            
        [PunRPC]
        private void CmdPlayerDefeated()
        {
            if (Server.IsClient)
            {
                PlayerDefeated();
            }
        }

        public void RemoveAllApexMovementComponents()
        {
        }

        /// <summary>
        /// The dying unit leaves selection and its sector first, then the base death runs, AI
        /// orders and marquee entries are cleared and the dead pose is applied. Prophets and units
        /// able to resurrect keep their map pointer and only hide minion info; others lose the
        /// pointer. A cyberdog bound to the unit dies too, and the commander's unit is marked not
        /// alive.
        /// </summary>
        public override void Die()
        {
            Deselect();
            _deathTimestamp = CGC.time;
            if (currentBoundPoint != null)
            {
                currentBoundPoint.PersonsInArea.Remove(this);
                currentBoundPoint = null;
            }

            base.Die();
            AIOrder = AI.OrderType.None;
            RemoveTransformFromMarqueSelection();
            LastHit();
            person.IsDead = true;
            if (IsProphet || canResurrect)
            {
                if (minionInfo != null)
                {
                    minionInfo.gameObject.SetActive(false);
                }
            }
            else
            {
                if (mapPointer != null)
                {
                    mapPointer.DestroyPointer();
                }
            }

            if (bombersDog != null)
            {
                    bombersDog.Die();
            }

            StateMachine.ChangeState(new DeadState());
            MovementCommander.unit.isAlive = false;
        }

        /// <summary>
        /// Returns the first cooldown whose action has that type, or null.
        /// </summary>
        internal Cooldown GetSkillCooldown(ActionBase.PossibleActions actionType)
        {
            return cooldownsList.Find(cooldown => cooldown.forAction.actionType == actionType);
        }

        private void RemoveTransformFromMarqueSelection()
        {
            if (CGC.i.marqueeSelection != null && transform != null)
            {
                CGC.i.marqueeSelection.RemoveTransform(transform);
            }
        }

        [PunRPC]
        private void RpcRotate(Quaternion newRotation)
        {
            if (Server.IsClient)
            {
                transform.rotation = newRotation;
            }
        }

        internal override void SetSelectParticle(bool value)
        {
            if (PersonManager.showSelectionCircles && SelectParticle != null)
            {
                SelectParticle.SetActive(value);
            }
        }

        public override void Earn(PersonObject pObj)
        {
        }

        public override void Pray(PersonObject pObj)
        {
            var amount = pObj.personStats.Heal;
            GetHealth(amount);
        }

        /// <summary>
        /// Does nothing at or above full HP. Healing past the cap clamps and triggers FullyHealed;
        /// for example 95 of 100 plus 10 ends at 100.
        /// </summary>
        public void GetHealth(int amount)
        {
            if (Hp < MaxHp)
            {
                Hp += amount;
                if (Hp >= MaxHp)
                {
                    Hp = MaxHp;
                    FullyHealed();
                }
            }
        }
        
        public override bool IsDead()
        {
            return person.IsDead;
        }

        /// <summary>
        /// Ignored for dead units. Attacker memory, alerts and audio run before the god mode or
        /// untouchable return, so even protected units react to being hit.
        /// </summary>
        public override void doDamage(IAtackable attacker, bool notFromInteraction= true)
        {
            if (!IsDead())
            {
                OnMapObject killer = attacker.getKiller();
                PersonObject personObject = killer as PersonObject;
                UpdateLastAttackers(personObject);
                if (personObject != null && personObject.IsShooting && !CGC.i.IsPositionRevealedByFaction(personObject.transform.position, Cult.player))
                {
                    personObject.ShowObjectForASecond((killer.transform.position - transform.position).magnitude / FIGHTER_SUICIDE_PARTICLE_DESPAWN_TIME, Faction);
                }

                TargetChooser.AlertOnReceivedDamage(killer);
                if (IsLocalPlayerFaction)
                {
                    BeingAttackedAudio();
                }
                if (godModeEnabled || isUntouchable)
                {
                    return;
                }
                if (Idled)
                {
                    ResetSpecialIdleState();
                }
                int defense = personStats.Armor;
                // Armor is subtracted but at least 1 damage lands: 10 damage against 12 armor
                // deals 1. In berserk a lethal hit is cut to leave 1 HP.
                _currentlyDamageDone = Mathf.RoundToInt(Mathf.Max(1, attacker.getDmg() - defense));
                if (isInBerserk && _currentlyDamageDone >= Hp)
                {
                    _currentlyDamageDone = Hp - 1;
                }
                LastTimeBeingAttacked = CGC.time;
                if (attacker is ExplosionKill && Hp <= attacker.getDmg())
                {
                    var prefab = PrefabsManager.Particles.deathParticles.humanMeatExplosion;
                    SpawnInPositionAndLaterDespawn(prefab, 5f);
                }
                if (killer != null)
                {
                    Player player = killer.Cult.player;
                    player.LastBelieverEngagementTimestamp = CGC.time;
                    
                    // If person is under attack by believer (no more protected from pure priests)
                    Cult.player.LastPersonAttackedTimeStamp = CGC.time;
                }
                // The hit lands unless a shield of God is up and the attacker is a PersonObject
                // whose default interaction is ranged.
                if (shieldOfGod == null || personObject == null || !personObject.defaultInteraction.IsRange)
                {
                    lastReceivedDmgTime = CGC.time;
                    base.doDamage(attacker, notFromInteraction);
                }
            }
        }

        /// <summary>
        /// Below a third of max HP the dying line plays; above 90 percent the under-attack line
        /// plays. The ranges do not overlap, so at most one plays per hit.
        /// </summary>
        private void BeingAttackedAudio()
        {
            if (Hp <= MaxHp * 0.33f)
            {
                AudioController.AudioUIVOCharacterIsDying(PersonType.ToString());
            }
            if (Hp <= MaxHp && Hp > (MaxHp * 0.9f))
            {
                AudioController.AudioUIVOCharacterIsUnderAttack(PersonType.ToString());
            }
        }

        private void UpdateLastAttackers(PersonObject attacker)
        {
            if (attacker != null)
            {
                // True when no key equals the attacker, which adds a new entry; otherwise the
                // existing time is refreshed.
                bool isPersonAreadyInDictionary = lastAttackers.All(x => x.Key != attacker);
                if (isPersonAreadyInDictionary)
                {
                    lastAttackers.Add(attacker, CGC.time);
                }
                else
                {
                    lastAttackers[attacker] = CGC.time;
                }

                if (CGC.time - _lastTimeLastAttackerMemoryCleanUp > LAST_ATTACKER_MEMORY_TIME)
                {
                    lastAttackers = lastAttackers.Where(x => CGC.time - x.Value <= LAST_ATTACKER_MEMORY_TIME)
                        .ToDictionary(pair => pair.Key, pair => pair.Value);
                    _lastTimeLastAttackerMemoryCleanUp = CGC.time;
                }
            }
        }

        public void PlaySoundOnClicked()
        {
            if (Cult.player.IsLocal)
            {
            }
        }

        /// <summary>
        /// Picking is ignored for units outside the local player's cult.
        /// </summary>
        public override void SetPicked(bool @set)
        {
            if(Cult == LocalPlayer.Cult)
            {
                base.SetPicked(@set);
            }            
        }

        /// <summary>
        /// The previous cult is captured first for the rewards and counters. The base conversion
        /// and JoinCult run, neighbours and target are recalculated, movement stops and the AI
        /// squad is dropped. AI clients are then started for a ComputerPlayer owner, all of them
        /// under full control or only the Unit Skills ones otherwise, and stopped for any other
        /// owner.
        /// </summary>
        protected override void FinishConverting(Cult newCult, int newFaithValue, bool changeStrategy,
            bool visualizationAndAchievements)
        {
            var lastCult = Cult;

            if (IsShownForLocalPlayer)
            {
                AudioController.AudioVoCharacterConversion(PersonType.ToString(), transform.position);
            }

            AIOrder = AI.OrderType.None;
            base.FinishConverting(newCult, newFaithValue, changeStrategy, visualizationAndAchievements);
            JoinCult(newCult);

            RecalculateNeighboursAndTarget();

            if (newCult !=LocalPlayer.Cult && minionInfo != null)
            {
                minionInfo.gameObject.SetActive(false);
            }

            MovementCommander.Stop();
            myAiSquad = null;

            VisionRange = personStats.VisualRange;
            if (visualizationAndAchievements)
            {
                GiveGoldAndFinishConvertingAchievements(lastCult);
            }

            if (!lastCult.IsNeutral)
            {
                Cult.player.IncrementEnemiesConvertedCounter();
            }
            else if (PersonType == EPersonType.ModelCitizen)
            {
                Cult.player.IncrementCitizensConvertedCounter();
            }
            if (changeStrategy && !actionSettings.IsInSiegeMode)
            {
                ChangeStrategyAfterConversion(lastCult);
            }
            
            DisableFaithDecreaseEffect();
            AddModifiersFromDogmas();
            if (currentBoundPoint != null)
            {
                UpdateSectorModifier(null);
            }
            JoinHqNearestBeliversIfClose();

            if (actionSettings.IsInSiegeMode)
            {
                UseAction(ActionBase.PossibleActions.CrucifiersWeaponChangeAction);
            }
            else if (MainAnimator != null)
            {
                ForceImmediateAnimation(EAnimationParameter.Idle);
            }
            IUtilityAIClient[] clients = _aiClients;
            var computerPlayer = Cult.player as ComputerPlayer;
            if (computerPlayer != null)
            {
                computerPlayer.RemoveFromEnemyUnitObservations(this);
                foreach (var client in clients)
                {
                    if (MapSettings.aiHasFullControll || client.ai.name.Contains("Unit Skills"))
                    {
                        client.Start();
                    }
                }
                if (visualizationAndAchievements && computerPlayer.IsControlledByAi && IsAiCombatUnit)
                {
                    computerPlayer.SquadForUnassignedUnits.TryToAdd(this);
                }
            }
            else
            {
                foreach (var client in clients)
                {
                    client.Stop();
                }
            }
        }

        /// <summary>
        /// Converting a neutral citizen may grant money and counts civilian achievements for the
        /// local player; converting from a non-neutral cult counts an enemy conversion.
        /// </summary>
        private void GiveGoldAndFinishConvertingAchievements(Cult lastCult)
        {
            if (lastCult == global::Cult.Cult.NeutralCult())
            {
                if (PersonType == EPersonType.ModelCitizen)
                {
                    if (GameMechanics.convertingCitizensGivesMoney)
                    {
                        int moneyIncome = EconomyParameters.moneyIncomeForCitizenConvert;
                        GrantMoney(moneyIncome, transform.position);
                    }
                    if (IsLocalPlayerFaction)
                    {
                        Achievements.IncrementStats(EStats.ConvertedCivilians, 1);
                        if (citizensSpecialIdle == ECitizensSpecialIdle.Pissing)
                        {
                            Achievements.IncrementStats(EStats.ConvertedPissingCitizens, 1);
                        }
                    }
                }
            }
            else if (IsLocalPlayerFaction)
            {
                Achievements.IncrementStats(EStats.ConvertedEnemies, 1);
            }
        }

        private void PhotonFinishConverting(Cult newCult, PersonObject converter, bool changeStartegies,
            bool playParticles)
        {
            if (PhotonNetwork.isMasterClient)
            {
                if (converter != null)
                {
                    photonView.RPC("RpcFinishConverting", PhotonTargets.Others, newCult.player.NetId, converter.netId,
                        changeStartegies, playParticles);
                }
                else
                {
                    photonView.RPC("RpcFinishConverting", PhotonTargets.Others, newCult.player.NetId, -1,
                        changeStartegies, playParticles);
                }
            }
        }

        protected override void IncrementPlayerStats()
        {
            //Add some sort of player statistics to counter for achievements
            Cult.player.playerStats.peopleConverted++;
        }

        /// <summary>
        /// An insane unit also loses ordered targeting before the target is cleared and
        /// surroundings are rescanned.
        /// </summary>
        internal void RecalculateNeighboursAndTarget()
        {
            if (isInsane)
            {
                StopOrderTargeting();
            }
            Target = null;
            SpatialAwareness.AnalyzeSurroundings(Position);
        }

        private void JoinHqNearestBeliversIfClose()
        {
            if (Cult.player.Team.Hq.areaAroundManager != null)
            {
                Cult.player.Team.Hq.areaAroundManager.AddIfPObjIsBeliverInRange(this);
            }
        }

        /// <summary>
        /// Each unlocked dogma adds its own modifier; the combat buff applies only to prophets, and
        /// Absolution applies when the cult is affected by it.
        /// </summary>
        internal void AddModifiersFromDogmas()
        {
            DogmaManager dogmaManager = Cult.player.DogmaManager;
            if (dogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.brainImplant))
            {
                StartModifier(ModifierDescriptor.EModifierType.ConvertingResistanceBuff);
            }
            if (dogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.GlobalDrugsBoostDogma))
            {
                StartModifier(ModifierDescriptor.EModifierType.FavoringGaze);
            }
            if(IsProphet && dogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.ProphetCombatBuff))
            {
                StartModifier(ModifierDescriptor.EModifierType.NanoFibers);
            }
            if(dogmaManager.IsDogmaUnlocked(Dogma.PossibleDogmas.GlobalUnitsFaithBuff))
            {
                StartModifier(ModifierDescriptor.EModifierType.FaithBuff);
            }
			if (CGC.i.PlayersControler.IsAffectedByAbsolution(Cult)) 
			{
                StartModifier(ModifierDescriptor.EModifierType.Absolution);
            }
        }

        /// <summary>
        /// A citizen converted from neutral guards its spot and, when no active quest has the
        /// descriptor ID below and the map sends converts to the sanctuary, starts the timed wait
        /// that UpdatePassives ends with a retreat. Others try to earn or pray on their target,
        /// otherwise take their default strategy.
        /// </summary>
        private void ChangeStrategyAfterConversion(Cult lastCult)
        {
            ObjectAfter = null;
            Target = null;
            if (PersonType == EPersonType.ModelCitizen && lastCult == global::Cult.Cult.NeutralCult())
            {
                person.ActiveStrategy = new GuardPlaceStrategy(person);
                bool hasCitizenConvertStoryLine = CGC.i.StoryControler.activeQuests.Any(quest =>
                    quest.IDOfDescriptor == "0x0100000000005021");
                if (!hasCitizenConvertStoryLine
                    && CGC.i.mapSettings.citizensGoToTheSanctuaryAfterConvert)
                {
                    _beforeWaitNearBuildingStrategy = CGC.time;
                }
            }
            else if (!TryToSetGainResourcesStrategy())
            {
                person.SetDefaultStrategy();
            }
        }

        /// <summary>
        /// Starts an earn or pray order with the gain-resources strategy when that is what this
        /// unit should do to its target; any other interaction returns false.
        /// </summary>
        internal override bool TryToSetGainResourcesStrategy()
        {
            var whatShouldIDoToYou = WhatShouldIDoToYou(Target);
            if (CanSetGainResourcesStrategy(whatShouldIDoToYou))
            {
                person.SetOrderInteractionAndGainResourcesStrategy(whatShouldIDoToYou);
                return true;
            }
            return false;
        }

        private bool CanSetGainResourcesStrategy(Interaction.Interactions whatCanIDo)
        {
            return whatCanIDo == Interaction.Interactions.Earn || whatCanIDo == Interaction.Interactions.Pray;
        }

        /// <summary>
        /// Mechs get the mech effect, others the regular one; both choose ally or enemy by the
        /// local team and despawn after 5 seconds, and only the regular effect's renderers are
        /// registered.
        /// </summary>
        protected override void SpawnFinishConvertingEffects()
        {
            var convertingParticles = PrefabsManager.Particles.convertingParticles;
            if (IsMech)
            {
                var mechParticleToSpawn = IsLocalPlayerTeam ? convertingParticles.mechAllyConverted : convertingParticles.mechEnemyConverted;
                PoolManager.SpawnAndDespawnAfter(mechParticleToSpawn, transform, 5f);
            }
            else
            {
                var particleToSpawn = IsLocalPlayerTeam ? convertingParticles.allyConverted : convertingParticles.enemyConverted;
                var particleSpawned = PoolManager.SpawnAndDespawnAfter(particleToSpawn, transform, 5f);
                var renderTemp = particleSpawned.Renderers;
                AddToRenderers(renderTemp, true);
            }
        }

        /// <summary>
        /// After each conversion step, attached people that are null or dead are dropped.
        /// </summary>
        protected override void ContinuesConvert(Cult newCult, int valueChange)
        {
            base.ContinuesConvert(newCult, valueChange);
            attachedPeople.RemoveAll(x => x == null || x.IsDead());
        }

        /// <summary>
        /// Only neutral peaceful units react: special idles end, the unit enters
        /// BeingConvertedState and faces its first converter if known, otherwise the given
        /// position.
        /// </summary>
        internal void VisualizeConverting(Vector3 convertersPosition)
        {
            if (Cult.IsNeutral && IsPeaceful())
            {
                if (Idled)
                {
                    ResetSpecialIdleState();
                }
                StateMachine.ChangeState(new BeingConvertedState());
                if (FirstConverter != null)
                {
                    convertersPosition = FirstConverter.Position;
                }
                MovementCommander.ForceLookAt(true, convertersPosition);
            }
        }

        /// <summary>
        /// Remembers the cult name before leaving. The local believer count drops at most once per
        /// join, guarded by _alreadyRemovedFromBelievers, and never below 0.
        /// </summary>
        public void RemoveBeliver()
        {
            _lastCultName = Cult.cultName;
            Cult.RemoveBeliever(this);
            if (Cult == CGC.i.PlayersControler.localPlayer.Cult && !_alreadyRemovedFromBelievers)
            {
                _alreadyRemovedFromBelievers = true;
                CGC.i.PersonManager.totalBelieversCount--;
                if (CGC.i.PersonManager.totalBelieversCount < 0)
                {
                    CGC.i.PersonManager.totalBelieversCount = 0;
                }
            }
        }

        /// <summary>
        /// Every stat base becomes difficulty / 10 with integer division when difficulty is
        /// positive, else 1; Strength and Piety then keep this unit's base values. Example:
        /// difficulty 25 gives 2, difficulty 5 gives 0.
        /// </summary>
        public Statistics AdjustStatsToDifficulty(int difficulty)
        {
            Statistics result = new Statistics();

            for (int i = 0; i < Statistics.numberOfStatistics; ++i)
            {
                if (difficulty > 0)
                {
                    result.SetBaseValue(i, difficulty / 10);
                }
                else
                {
                    result.SetBaseValue(i, 1);
                }
            }
            //set strength and piety back" 
            result.SetBaseValue((int)Statistics.EStatistic.Strength, personStats.GetBaseValue((int)Statistics.EStatistic.Strength));
            result.SetBaseValue((int)Statistics.EStatistic.Piety, personStats.GetBaseValue((int)Statistics.EStatistic.Piety));

            return result;
        }

        public void ShowMovementPath()
        {
            if (isSelected)
            {
                MovementCommander.ShowMovementPath();
            }
        }

        public void HideMovementPath()
        {
            MovementCommander.HideMovementPath();
        }

        public void DisableFaithDecreaseEffect()
        {
            if (_disbeliefParticle)
            {
                _disbeliefParticle.SetActive(false);
            }
        }

        public void EnableFaithDecreaseEffect()
        {
            if (!_disbeliefParticle)
            {
                _disbeliefParticle =
                    Instantiate(PrefabsManager.Particles.DisbeliefPunishment, transform);
            }
            _disbeliefParticle.SetActive(true);
        }

        /// <summary>
        /// A dog following its bomber does nothing. Otherwise hostiles are scanned from the end of
        /// the list, skipping its own cult and the neutral cult; detonation range is checked before
        /// approach range, so a close enemy triggers the explosion directly. Once both flags are
        /// set the scan is skipped.
        /// </summary>
        void DogBehaviour()
        {
            //checks for self destruction
            //if it is own dog. Dont let him blow himself
            if (isFollowingBomber)
            {
                return;
            }
            //checks for targets around that can be blown out
            if (!_hasOrderedApproach || !_hasOrderedExplosion)
            {
                for (int i = SpatialAwareness.Hostile.Count - 1; i >= 0; --i)
                {
                    var target = SpatialAwareness.Hostile[i];
                    if (target != null)
                    {
                        if (target.Cult != Cult && target.Cult != global::Cult.Cult.NeutralCult())
                        {
                            var distance = (Position - target.Position).sqrMagnitude;
                            if (!_hasOrderedExplosion && distance <= Distances.SqrCyberdogDetonationDistance)
                            {
                                _hasOrderedExplosion = true;
                                Explode(ActionBase.PossibleActions.SetCyberdogAction);
                            }
                            else if (!_hasOrderedApproach && distance <= Distances.SqrCyberdogApproachDistance)
                            {
                                _hasOrderedApproach = true;
                                OrderMoveToDestinationForce(target.Position);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Radius and damage come from the action descriptor, applied only if the spawned particle
        /// carries an ExplosionKill; the model is destroyed and the unit dies.
        /// </summary>
        internal void Explode(ActionBase.PossibleActions type)
        {
            ActionDescriptor actionDescriptor = PrefabsManager.actionDescriptors.FindByType(type);
            GameObject spawnedParticle = SpawnInPositionAndLaterDespawn(PrefabsManager.Particles.FighterSuicide, FIGHTER_SUICIDE_PARTICLE_DESPAWN_TIME);
            
            ExplosionKill explosionKill = spawnedParticle.GetComponent<ExplosionKill>();
            if (explosionKill != null)
            {
                explosionKill.caster = this;
                explosionKill.explosionRadius = actionDescriptor.scaleOfAction;
                explosionKill.Explode((int)actionDescriptor.powerOfAction);
            }

            Destroy(model.gameObject);
            Die();
        }

        /// <summary>
        /// Only when the cult has the cyberdog technology: a new unit is spawned here, typed,
        /// modelled, put in this cult and set to follow this unit with an offset.
        /// </summary>
        public void MakeNewCyberDoge()
        {
            if (Cult.IsTechnologyUnlocked(ActionBase.PossibleActions.SetCyberdogAction))
            {
                bombersDog = CGC.i.LevelControl.SpawnPerson(transform.position, false, false).GetComponent<PersonObject>();
                bombersDog.PersonType = EPersonType.Cyberdog;
                bombersDog.CreateOrUpdateModel();

                bombersDog.JoinCult(Cult);
                bombersDog.person.ActiveStrategy = new FollowObjectWithOffsetStrategy(bombersDog.person);
                bombersDog.TryToFollow(this);
            }
        }

        internal bool IsPersonDoingAnything()
        {
            return IsPersonMoving() || isDuringAction;
        }

        /// <summary>
        /// Also counts as moving for 3 seconds after lastActiveStateTime.
        /// </summary>
        internal bool IsPersonMoving()
        {
            return (IsMoving || Time.timeSinceLevelLoad - lastActiveStateTime < 3f);
        }

        /// <summary>
        /// Hides the identity and, only if no cloak is running, starts the stealth cycle. The plain
        /// cloak material goes on active skinned meshes at once; one frame later the cycle swaps in
        /// the ally or enemy variant.
        /// </summary>
        internal void ActivateNanoCloak()
        {
            actionSettings.HasHiddenIdentity = true;
            if (_nanoCloakStateCoroutine == null)
            {
                _nanoCloakStateCoroutine = StartCoroutine(ActivateStealthState());
            }
            SetShadows(false);

            var invisiblityParticle = GameFlowController.i.PrefabsManager.Particles.invisiblityParticle;
            CGC.i.poolManager.SpawnAndDespawnAfter(invisiblityParticle, transform, 5F);
            var skinnedMeshRenderers = model.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (var renderer in skinnedMeshRenderers)
            {
                if (renderer.gameObject.activeSelf)
                {
                    renderer.material = GameFlowController.i.PrefabsManager.Materials.nanoCloak;
                }
            }
        }
        /// <summary>
        /// Applies the cloak one frame later, waits until the unit is fighting, then removes the
        /// cloak.
        /// </summary>
        private IEnumerator ActivateStealthState()
        {
            yield return ActivateNanoCloakCoroutine();

            yield return WaitForUnitToAttack();

            DeactivateNanoCloak();
        }

        /// <summary>
        /// The one-frame yield lets the caller finish first. Speed is lowered to the cloak speed,
        /// the interaction becomes Hide, and the local team sees the ally material while others see
        /// the enemy one.
        /// </summary>
        private IEnumerator ActivateNanoCloakCoroutine()
        {
            yield return null;
            actionSettings.HasHiddenIdentity = true;
            var cloakStateSpeed = PrefabsManager.actionDescriptors.NanoCloakAction.cloakStateSpeed;
            ChangeSpeed(cloakStateSpeed);
            person.ActiveInteraction = new Hide(person);
            var material = PrefabsManager.Materials.nanoCloakEnemy;
            if (_cult.IsLocalPlayerTeam)
            {
                material = PrefabsManager.Materials.nanoCloak;
            }
            ChangeMaterialTo(material);
        }

        private void ChangeSpeed(int speed)
        {
            _maxSpeedBeforeReduction = personStats.MaxSpeed;
            personStats.MaxSpeed = speed;
        }

        private void ChangeMaterialTo(Material newMaterial)
        {
            foreach (var renderer in _currentModel.meshes)
            {
                renderer.material = newMaterial;
            }
        }

        private IEnumerator WaitForUnitToAttack()
        {
            yield return new WaitWhile(() => !IsCurrentlyFighting());
        }

        internal bool IsCurrentlyFighting()
        {
            return StateMachine.CurrentState is FightActiveState
                   || StateMachine.CurrentState is FightPreparationState;
        }

        /// <summary>
        /// Guarded by the coroutine handle, so a second call is a no-op. It restores visibility,
        /// speed and default interaction, starts the NanoCloak cooldown, restores materials and
        /// shadows, then stops the cycle.
        /// </summary>
        internal void DeactivateNanoCloak()
        {
            if (_nanoCloakStateCoroutine != null)
            {
                actionSettings.HasHiddenIdentity = false;
                personStats.MaxSpeed = _maxSpeedBeforeReduction;
                person.ActiveInteraction = defaultInteraction;
                StartCooldownFor(ActionBase.PossibleActions.NanoCloakAction);
                ChangeMaterialToDefault();
                SetShadows(true);
                StopCoroutine(_nanoCloakStateCoroutine);
                _nanoCloakStateCoroutine = null;
            }
        }

        private void StartCooldownFor(ActionBase.PossibleActions actionType)
        {
            var nanoFibersCooldown = GetCooldown(actionType);
            if (nanoFibersCooldown != null)
            {
                nanoFibersCooldown.actionActivated = true;
            }
        }

        private Cooldown GetCooldown(ActionBase.PossibleActions actionType)
        {
            return cooldownsList.FirstOrDefault(x => x.forAction.actionType == actionType);
        }

        /// <summary>
        /// Restores materials by index from PrimeMeshes, lets colour-adjustable objects reapply
        /// their cult colours, and enables every renderer.
        /// </summary>
        private void ChangeMaterialToDefault()
        {
            for (int i = 0; i < _currentModel.meshes.Length; i++)
            {
                _currentModel.meshes[i].material = PrimeMeshes[i].sharedMaterial;
            }

            foreach (var colorAdjustableObject in colorAdjustableObjects)
            {
                if (colorAdjustableObject != null)
                {
                    colorAdjustableObject.ChangeObjectOnConvertFinish();
                }
            }

            SetRenderers(true);
        }

        /// <summary>
        /// Breaks stealth visibly while the cloak stays active; StopForcingStealtherVisibility
        /// hides the unit again as long as the cloak cycle is still running.
        /// </summary>
        internal void ForceStealtherToBeVisible()
        {
            if (actionSettings.HasHiddenIdentity)
            { 
                actionSettings.HasHiddenIdentity = false;
                var material = PrefabsManager.Materials.nanoCloakVisibleEnemy;
                if (_cult.IsLocalPlayerTeam)
                {
                    material = PrefabsManager.Materials.nanoCloakVisible;
                }
                ChangeMaterialTo(material);
                SetRenderers(true);
            }
        }

        internal void SetRenderers(bool value)
        {
            foreach (var modelRenderer in renderers)
            {
                modelRenderer.enabled = value;
            }
        }

        internal void StopForcingStealtherVisibility()
        {
            if(_nanoCloakStateCoroutine != null && !actionSettings.HasHiddenIdentity)
            { 
                actionSettings.HasHiddenIdentity = true;
                var material = PrefabsManager.Materials.nanoCloakEnemy;
                if (_cult.IsLocalPlayerTeam)
                {
                    material = PrefabsManager.Materials.nanoCloak;
                }
                ChangeMaterialTo(material);
            }
        }

        /// <summary>
        /// The model is moved under the shared instantiate parent so it survives the unit,
        /// optionally snapped to DeadState. Unless dead bodies stay, indicators are despawned and
        /// the corpse decomposes, or is destroyed, after timeToDestroyCorpse.
        /// </summary>
        public void DetachModelAndDie(bool playAnimation = true)
        {
            var model = this.model;
            if (model != null)
            {
                this.model.transform.parent = _instantiateParent;
                var animController = model.GetComponentInChildren<Animator>();
                if (playAnimation && animController != null)
                {
                    animController.Play("DeadState");
                }
                if (!GameMechanics.leaveDeadBodies)
                {
                    PoolManager.Despawn(IndicatorsManager);
                    float delay = GameMechanicsParameters.timePeriods.timeToDestroyCorpse;
                    var corpseManager = model.GetComponentInChildren<CorpseManager>();
                    if (corpseManager != null)
                    {
                        corpseManager.timeToDestroy = delay;
                        corpseManager.startDecompositionOfCorpse();
                    }
                    else
                    {
                        Destroy(model, delay);
                    }
                }
            }
        }

        /// <summary>
        /// Non-prophets block model rebuilding, play the dead pose and, unless they can resurrect,
        /// detach their body. Prophets are only marked dead and posed, keeping the model for
        /// resurrection.
        /// </summary>
        public void LastHit()
        {
            if (!IsProphet)
            {
                _dontSpawnNewModel = true;
                SetModelInDeadState();
                if (!canResurrect)
                {
                    DetachModelAndDie();
                }
            }
            else
            {
                person.IsDead = true;
                SetModelInDeadState();
            }
        }

        /// <summary>
        /// Starts the corpse routine if the model has one, hides cyberdog models, forces the Dead
        /// animation and picks a random death variant in [0, count): 5 variants give 0 to 4.
        /// Prophet drones are destroyed.
        /// </summary>
        private void SetModelInDeadState()
        {
            if (model != null)
            {
                if (_currentModel != null)
                {
                    corpseManager = _currentModel.corpseManager;
                }

                if (corpseManager != null)
                {
                    corpseManager.DeathStart();
                }

                if (MainAnimator != null)
                {
                    if (PersonType == EPersonType.Cyberdog)
                    {
                        model.SetActive(false);
                    }
                    ForceImmediateAnimation(EAnimationParameter.Dead);
                    var numberOfDeathAnimations = GetNumberOfDeathAnimations();
                    SetIntInAllAnimators(EAnimationParameter.Dead_Number, UnityEngine.Random.Range(0, numberOfDeathAnimations));
                    var prophetDrones = model.GetComponentInChildren<ProphetDrones>();
                    if (prophetDrones != null)
                    {
                        prophetDrones.KillDrones();
                    }
                }
            }
        }

        /// <summary>
        /// HP below 0.5 counts as a kill. With a killer, counters and timestamps update and rewards
        /// are paid. The descriptor's own faith and money bonuses are always granted; the default
        /// faith award, or a random amount from low to high inclusive when high is above 0, applies
        /// only when the descriptor sets neither bonus and the prophet-only rule allows it.
        /// Example: low 3 and high 6 gives 3 to 6.
        /// </summary>
        internal override void DamageVisualisation(PersonObject killer = null)
        {
            if (Hp < 0.5f && !IsDead())
            {
                if (killer != null)
                {
                    if (killer.IsLocalPlayerFaction && Cult.IsEnemy)
                    {
                        Achievements.IncrementStats(EStats.KilledEnemies, 1);
                    }
                    if (killer.IsEnemyTo(this))
                    {
                        killer.Cult.player.IncrementEnemiesKilledCounter();
                        _lastKillTimestamp = CGC.time;
                    }

                    SpawnDeathParticle(killer);
                    PersonTypeDescriptor personTypeDescriptor = (PersonTypeDescriptor)DescriptorOfThisObject;
                    int faithGenerated = personTypeDescriptor.faithOnDeathAdditionalBonus;
                    int moneyGenerated = personTypeDescriptor.moneyOnDeathAdditionalBonus;
                    if ((GameMechanics.OnlyKillingByProphetGivesFaith && killer.IsProphet) 
                        || !GameMechanics.OnlyKillingByProphetGivesFaith)
                    {
                        // If there was no description - then award by defaults
                        if (faithGenerated== 0 && moneyGenerated == 0)
                        {
                            faithGenerated += EconomyParameters.faithIncomeForKillingUnit;
                            if (personTypeDescriptor.faithOnDeathBonusHigh > 0)
                            {
                                faithGenerated = UnityEngine.Random.Range(personTypeDescriptor.faithOnDeathBonusLow,
                                    personTypeDescriptor.faithOnDeathBonusHigh + 1);
                            }
                        }
                    }
                    killer.GrantFaith(faithGenerated, Position);
                    killer.GrantMoney(moneyGenerated, Position);

                    killer.Cult.player.playerStats.peopleKilled++;
                }
                Die();
            }
        }

        /// <summary>
        /// The lightning effect is used only for a non-robotic, non-prophet unit killed by a
        /// prophet model; the unit's renderers are hidden so only the effect remains.
        /// </summary>
        private void SpawnDeathParticle(PersonObject killer)
        {
            GameObject deathParticle = null;
            if (!isRobotic)
            {
                if (killer.IsProphetModel)
                {
                    if (!IsProphet)
                    {
                        TurnOffAllRenderers();
                        DeathParticles deathParticles = PrefabsManager.Particles.deathParticles;
                        deathParticle = deathParticles.unitDeathByProphetLighning;
                    }
                }
            }
            PoolManager.SpawnAndDespawnAfter(deathParticle, transform.position, 5f);
        }

        /// <summary>
        /// Amounts of 0 or less are skipped, so no floating text appears for them.
        /// </summary>
        private void GrantFaith(int faithValue, Vector3 position)
        {
            if (faithValue > 0)
            {
                Cult.GatherFaith(faithValue);
                CGC.i.FloatingTextManager.SyncCreateText(position, string.Format("+{0}", faithValue),
                    CGC.i.colorCoding.resources.faith, Cult.player.playerId);
            }
        }

        private void GrantMoney(int moneyValue, Vector3 position)
        {
            if (moneyValue > 0)
            {
                Cult.GatherMoney(moneyValue);
                CGC.i.FloatingTextManager.SyncCreateText(position, string.Format("+{0}", moneyValue),
                    CGC.i.colorCoding.resources.cryptoCurrency, Cult.player.playerId);
            }
        }

        /// <summary>
        /// Death variant counts per type, fed to Random.Range as an exclusive upper bound in
        /// SetModelInDeadState.
        /// </summary>
        private int GetNumberOfDeathAnimations()
        {
            int numberOfDeathAnimations;
            switch (person.pObj.PersonType)
            {
                case EPersonType.GodsWarrior:
                case EPersonType.Prophet:
                case EPersonType.Purifier:
                case EPersonType.PoliceGuard:
                case EPersonType.Penitent:
                case EPersonType.Eljon:
                case EPersonType.Falin:
                case EPersonType.Confessor:
                case EPersonType.PoliceShooter:
                case EPersonType.FalinAtStart:
                    numberOfDeathAnimations = 3;
                    break;
                case EPersonType.Preacher:
                case EPersonType.Hacker:
                case EPersonType.Worshiper:
                case EPersonType.Priest:
                case EPersonType.Dealer:
                case EPersonType.Heretic:
                case EPersonType.ModelCitizen:
                case EPersonType.DefenderOfFaith:
                case EPersonType.Martyr:
                case EPersonType.WomanCitizen:
                    numberOfDeathAnimations = 5;
                    break;
                default:
                    numberOfDeathAnimations = 1;
                    break;
            }
            return numberOfDeathAnimations;
        }

        /// <summary>
        /// Every AI id receives the same context, which OnEnable recreates.
        /// </summary>
        public IAIContext GetContext(Guid aiId)
        {
            return UnitPlayerContext;
        }

        /// <summary>
        /// Only for non-destructible buildings, and only one spawning coroutine at a time.
        /// </summary>
        public void SpawnHackingParticles()
        {
            if (_spawnHackingParticlesCor == null
                && Target != null
                && Target is Building 
                && !(Target is DestructableObject))
            {
                _spawnHackingParticlesCor = StartCoroutine(SpawnHackingParticlesCoroutine());
            }
        }
        
        /// <summary>
        /// Conquering uses team-coloured trails instead of the hacking effect. A new effect spawns
        /// every 0.5 seconds and lasts 2, so about four overlap. The loop ends on death, movement,
        /// a target change or a failed spawn.
        /// </summary>
        private IEnumerator SpawnHackingParticlesCoroutine()
        {
            OnMapObject originalTarget = Target;
            var hackingParticlePrefab = PrefabsManager.Particles.hackingParticle;
            if(person.ActiveInteraction.InteractionType == Interaction.Interactions.Conquer)
            {
                if(IsLocalPlayerTeam)
                {
                    hackingParticlePrefab = PrefabsManager.Particles.conquerTrailsPlayer;
                }
                else
                {
                    hackingParticlePrefab = PrefabsManager.Particles.conquerTrailsEnemy;
                }
            }
            while (!IsDead() && !IsMoving && Target == originalTarget)
            {
                var hackingParticle = SpawnInPositionAndLaterDespawn(hackingParticlePrefab, CONQUERING_PARTICLES_DESPAWN_TIME);
                if (hackingParticle == null)
                {
                    break;
                }
                CurveMovement[] scripts = hackingParticle.GetComponentsInChildren<CurveMovement>();
                foreach (var c in scripts)
                {
                    c.Set(originalTarget.gameObject, gameObject);
                }
                yield return (new WaitForSeconds(CONQUERING_PARTICLES_RESPAWN_TIME));
            }
            _spawnHackingParticlesCor = null;
        }

        /// <summary>
        /// The action is stored first so the upgrade state can read it.
        /// </summary>
        public void PromoteUnit(PromoteAction upgradeAction, EPersonType upgradeToType)
        {
            PromoteAction = upgradeAction;
            StateMachine.ChangeState(new BeingUpgradedStateActive(upgradeToType));
        }

        public void ResetInteractionToDefault()
        {
            Interaction.Interactions resetType = DescriptorOfThisObject.DefaultInteractionType;
            defaultInteraction = Interaction.InteractionFactory(resetType, this);
        }

        public OnMapObject ClosestPossibleTarget(List<OnMapObject> possibleTargets)
        {
            return null;
        }

        public bool IsConverterDuringAutoconvert()
        {
            return (actionSettings.AutoConvertOn && person.ActiveInteraction is Convert);
        }

        /// <summary>
        /// Clears standing, converting and being-converted or being-healed effects on this unit.
        /// </summary>
        internal void DespawnAllEffects()
        {
            DespawnConstantStandParticles();
            DespawnConvertingParticles();
            this.EffectsHandler.ForceStopBeingConverted();
            this.EffectsHandler.ForceStopBeingHealed();
        }

        private void DespawnConvertingParticles()
        {
            this.EffectsHandler.DespawnConverterParticles();
            DespawnParticle(ref convertersHandParticle);
            DespawnParticle(ref connectingParticle);
            DespawnParticle(ref particleBetween);
            if (_convertersProjector != null)
            {
                _convertersProjector.Disable();
            }
        }

        internal void DespawnMyEffects()
        {
            DespawnConstantStandParticles();
            DespawnConvertingParticles();
            StopInteractingWithTarget();
        }

        /// <summary>
        /// The hover particle is instantiated once from the prefab matching the cult at that
        /// moment; its start colour is recalculated on every call, so a later cult change recolours
        /// it without replacing it.
        /// </summary>
        internal override void ActivateOnMouseOverParticle()
        {
            if (!IsDead())
            {
                if (GameMechanics.particleOnMouseOver)
                {
                    // If it has no particle - instantiate it
                    if (onMouseOverParticle == null)
                    {
                        if(Cult == CGC.i.PlayersControler.localPlayer.Cult)
                        {
                            GameObject instantiatedParticleObject = Instantiate(PersonObjectPrefabs.onMouseOverParticlePlayer, transform);
                            onMouseOverParticle = instantiatedParticleObject.GetComponent<ParticleSystem>();
                        }
                        else if(Cult != global::Cult.Cult.NeutralCult())
                        {
                            GameObject instantiatedParticleObject = Instantiate(PersonObjectPrefabs.onMouseOverParticleEnemy, transform);
                            onMouseOverParticle = instantiatedParticleObject.GetComponent<ParticleSystem>();
                        }
                        else
                        {
                            GameObject instantiatedParticleObject = Instantiate(PersonObjectPrefabs.onMouseOverParticleNeutral, transform);
                            onMouseOverParticle = instantiatedParticleObject.GetComponent<ParticleSystem>();
                        }
                    }
                    // Set color for ours and enemies
                    if (onMouseOverParticle != null)
                    {
                        ParticleSystem.MainModule psMain = onMouseOverParticle.main;
                        Color colorToSet = GameMechanicsParameters.colors.outlineColors.enemy;
                        if(Cult == CGC.i.PlayersControler.localPlayer.Cult)
                        {
                            colorToSet = GameMechanicsParameters.colors.outlineColors.ally;
                        }
                        else if(Cult == global::Cult.Cult.NeutralCult())
                        {
                            colorToSet = GameMechanicsParameters.colors.outlineColors.neutral;
                        }
                        psMain.startColor = new ParticleSystem.MinMaxGradient(colorToSet);
                        onMouseOverParticle.gameObject.SetActive(true);
                    }
                }
                base.ActivateOnMouseOverParticle();
            }
        }

        internal override void DeactivateOnMouseOverParticle()
        {
            if (GameMechanics.particleOnMouseOver)
            {
                if (onMouseOverParticle != null)
                {
                    onMouseOverParticle.gameObject.SetActive(false);
               }
            }
            base.DeactivateOnMouseOverParticle();
        }

        /// <summary>
        /// Alpha is forced to 1. A renderer on the object itself is preferred over one on a child,
        /// and only materials using the named glow shader are recoloured.
        /// </summary>
        internal void ApplyOwnColor(GameObject gobj, Color toSet)
        {
            toSet.a = 1;
            if (gobj != null)
            {
                if (gobj.GetComponent<ParticleSystemRenderer>() == null)
                {
                    if (gobj.GetComponentInChildren<ParticleSystemRenderer>() != null)
                    {
                        foreach (Material material in gobj.GetComponentInChildren<ParticleSystemRenderer>().materials)
                        {
                            if (material.shader == Shader.Find("MK/MKGlow/Transparent/DiffuseBumpRim"))
                            {
                                material.SetColor("_Color", toSet);
                                material.SetColor("_RimColor", toSet);
                                material.SetColor("_MKGlowColor", toSet);
                                material.SetColor("_MKGlowTexColor", toSet);
                            }
                        }
                    }
                }
                else
                {
                    foreach (Material material in gobj.GetComponent<ParticleSystemRenderer>().materials)
                    {
                        if (material.shader == Shader.Find("MK/MKGlow/Transparent/DiffuseBumpRim"))
                        {
                            material.SetColor("_Color", toSet);
                            material.SetColor("_RimColor", toSet);
                            material.SetColor("_MKGlowColor", toSet);
                            material.SetColor("_MKGlowTexColor", toSet);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets speed to 0, disables movement and this component, which also stops Unity callbacks
        /// such as OnDisable-driven clean-up being skipped later.
        /// </summary>
        public void Freeze()
        {
            _isFreezed = true;
            personStats.MaxSpeed = 0;
            MovementCommander.DisableMovement();
            enabled = false;
        }

        /// <summary>
        /// Player orders go through only for controllable units; ForceOrderTarget skips that check.
        /// </summary>
        internal override void OrderTarget(OnMapObject target)
        {
            if (IsControlable())
            {
                ForceOrderTarget(target);
            }
        }

        internal override void ForceOrderTarget(OnMapObject target)
        {
            if (!IsDead())
            {
                SetOrderTarget(target);
                if (target != null)
                {
                    person.OrderStrategy = new MoveToPositionStrategy(person, target.transform.position);
                }
            }
        }

        /// <summary>
        /// A target with nothing to do to it clears the order and target. Otherwise the ordered
        /// interaction is created before the target is set, and the unit turns toward the target at
        /// its own height.
        /// </summary>
        internal void SetOrderTarget(OnMapObject target)
        {
            Interaction.Interactions willDoThis = WhatShouldIDoToYou(target);
            if (willDoThis != Interaction.Interactions.BlankInteraction)
            {
                OrderTargeting = true;
                person.OrderInteraction = Interaction.InteractionFactory(willDoThis, this);
                Target = target;
                if (Target != null)
                {
                    var targetPosition = Target.Position;
                    var lookAtOrdered = new Vector3(targetPosition.x, Position.y, targetPosition.z);
                    MapObject.MovementCommander.ForceLookAt(false, lookAtOrdered);
                }
            }
            else
            {
                person.OrderInteraction = null;
                ResetTarget();
            }
        }

        /// <summary>
        /// Following an allied HQ makes the unit wait near it; following a same-cult person orders
        /// a move to that person's current position. Anything else is ignored.
        /// </summary>
        public override void TryToFollow(OnMapObject target)
        {
            if (target is Building)
            {
                if (target is HQ && target.IsAllyTo(this))
                {
                    person.ActiveStrategy = new WaitNearBuildingStrategy(person, target as HQ)
                    {
                        ObjectAfterOrdered = target
                    };
                }
            }
            else if (target is PersonObject && target != this)
            {
                PersonObject tarPObj = (PersonObject) target;
                if (tarPObj.Cult == Cult)
                {
                    person.OrderStrategy = new MoveToPositionStrategy(person, target.Position);
                }
            }
        }

        /// <summary>
        /// When the raycast finds a different sector, the unit leaves the old one, updates sector
        /// modifiers if the owning cult changed, and joins the new one. A null result keeps the old
        /// membership.
        /// </summary>
        protected void CheckCurrentBoundPoint() 
        {
            var lastBoundPoint = currentBoundPoint;

            RaycastToLookForBoundpoint();

            if (currentBoundPoint != null && currentBoundPoint != lastBoundPoint)
            {
                if (lastBoundPoint != null) {
                    lastBoundPoint.PersonsInArea.Remove(this);

                    var oldCult = lastBoundPoint.Cult;
                    if (currentBoundPoint.Cult != oldCult) {
                        UpdateSectorModifier(oldCult);
                    }

                }
                currentBoundPoint.PersonsInArea.Add(this);
            }
        }

        /// <summary>
        /// Ally sectors start the buff with its effect, enemy sectors start the debuff, and the
        /// others stop. A neutral sector, entered from one owned by oldCult, plays the opposite
        /// effect once: leaving one's own sector shows the debuff effect, leaving another's shows
        /// the buff effect.
        /// </summary>
        internal override void UpdateSectorModifier(Cult oldCult) 
        {

            ParticleSystem conversionBuffEffect = GameFlowController.i.PrefabsManager.Other.conversionBuffEffect;
            ParticleSystem conversionDebuffEffect = GameFlowController.i.PrefabsManager.Other.conversionDebuffEffect;

            Vector3 conversionEffectRotation = new Vector3(-90.0f,90.0f,-90.0f);

            bool needsToShowCultChange = false;

            bool isNeutral = currentBoundPoint.Cult.IsNeutral;

            if (IsOnAllySector) {
                // Creates a buff conversion effect
                PoolManager.SpawnAndDespawnAfter<ParticleSystem>(conversionBuffEffect, Vector3.zero, 2.0f,
                    Quaternion.Euler(conversionEffectRotation), transform);
                // Sector buff
                StartModifier(ModifierDescriptor.EModifierType.SectorBuff);
            }  else  {
                if (isNeutral) {
                    needsToShowCultChange = true;
                }
                // Sector buff
                StopModifier(ModifierDescriptor.EModifierType.SectorBuff);
            }
            
            // Same for enemy sector
            if (IsOnEnemySector) {
                PoolManager.SpawnAndDespawnAfter<ParticleSystem>(conversionDebuffEffect, Vector3.zero, 2.0f,
                    Quaternion.Euler(conversionEffectRotation) , transform);
                StartModifier(ModifierDescriptor.EModifierType.SectorDebuff);
            } else {

                if (isNeutral) {
                    needsToShowCultChange = true;
                }
                StopModifier(ModifierDescriptor.EModifierType.SectorDebuff);
            }

            if (needsToShowCultChange && oldCult != null) {
                // Than show the opposite effect for a little while to indicate to the player, that this person has left a sector
                ParticleSystem prefabToSpawn = oldCult == Cult ? conversionDebuffEffect : conversionBuffEffect;
                PoolManager.SpawnAndDespawnAfter<ParticleSystem>(prefabToSpawn, Vector3.zero, 2.0f,
                    Quaternion.Euler(conversionEffectRotation) , transform);
            }
        }


        /// <summary>
        /// Only animated spawns lock movement; turret and drone spawns use the building conquer
        /// animation.
        /// </summary>
        public void StartSpawningSkill(SkillSpawnAction.SpawningAnimation spawningAnimation)
        {
            if(spawningAnimation != SkillSpawnAction.SpawningAnimation.None)
            { 
            MovementCommander.DisableMovement();
            if(spawningAnimation == SkillSpawnAction.SpawningAnimation.Turret || spawningAnimation == SkillSpawnAction.SpawningAnimation.DroneStart)
            {
                StartAnimation(EAnimationParameter.ConquereBuilding);
            }
        }
        }

        /// <summary>
        /// Unregisters itself, so it runs once per spawn.
        /// </summary>
        public void OnSkillSpawned(SkillSpawn skillSpawn, PersonObject spawnedObject)
        {
            MovementCommander.EnableMovement();
            StopAnimation(EAnimationParameter.ConquereBuilding);
            skillSpawn.UnregisterOnSpawned(OnSkillSpawned);
        }

        internal override void VisualizeOnHitParticle(Vector3 attackerPosition,
            GameObject onHitParticleNormal,
            GameObject onHitParticleRobotic)
        {
            if (_currentModel != null)
            {
                GameObject prefabToChose = isRobotic ? onHitParticleRobotic : onHitParticleNormal;
                _currentModel.SpawnOnHitParticle(attackerPosition, prefabToChose);
            }
        }

        /// <summary>
        /// Shows the fully healed effect now if no damage arrived within fullyHealedParticleDelay,
        /// otherwise waits out the rest. Example: delay 3 and a hit 1 second ago waits 2 seconds; a
        /// new hit then reschedules the check.
        /// </summary>
        private void FullyHealed()
        {
            if (CanSpawnFullyHeal())
            {
                SpawnAndDespawnHealedParticles();
            }
            else if (_fullyHealedParticleCoroutine == null)
            {
                _fullyHealedParticleCoroutine = StartCoroutine(SpawnFullyHealedParticleCoroutine());
            }
        }

        private bool CanSpawnFullyHeal()
        {
            return CGC.time - lastReceivedDmgTime >
                   GameMechanicsParameters.timePeriods.fullyHealedParticleDelay;
        }

        private void SpawnAndDespawnHealedParticles()
        {
            var prefab = PrefabsManager.Particles.skillsParticles.autohealparticle.fullyHealed;
            PoolManager.SpawnAndDespawnAfter(prefab, transform, 5f);
            EffectsHandler.ForceStopBeingHealed();
        }

        private IEnumerator SpawnFullyHealedParticleCoroutine()
        {
            float timeWithoutBeingHit = CGC.time - lastReceivedDmgTime;
            var delay = TimePeriods.fullyHealedParticleDelay - timeWithoutBeingHit;
            yield return new WaitForSeconds(delay);
            if (CanSpawnFullyHeal())
            {
                SpawnAndDespawnHealedParticles();
                _fullyHealedParticleCoroutine = null;
            }
            else
            {
                _fullyHealedParticleCoroutine = StartCoroutine(SpawnFullyHealedParticleCoroutine());
            }
        }

        /// <summary>
        /// Not fully healed while a delayed effect is pending.
        /// </summary>
        internal bool IsFullyHealed()
        {
            return !IsDamaged() && _fullyHealedParticleCoroutine == null;
        }

        /// <summary>
        /// Robotic units also need the machine conversion technology; converting into the current
        /// cult bypasses CanBeConverted.
        /// </summary>
        internal override bool CanBeingConverted(Cult newCult)
        {
            bool isConvertableTypeOfUnit = (newCult == Cult || CanBeConverted(newCult));
            bool isConvertableAtAll = !isRobotic || (newCult.IsTechnologyUnlocked(ActionBase.PossibleActions.MachineConversionAction));
            return isConvertableTypeOfUnit && isConvertableAtAll && base.CanBeingConverted(newCult);
        }

        /// <summary>
        /// Faith is charged only for targets that are not neutral civilians, so a null target never
        /// needs faith.
        /// </summary>
        internal override bool HasEnoughFaithToConvert(OnMapObject onMapObject = null)
        {
            return !ShouldUseFaithToConvert(onMapObject) || CanUseFaithToConvert();
        }

        internal bool ShouldUseFaithToConvert(OnMapObject onMapObject)
        {
            return onMapObject != null && !onMapObject.IsNeutralCivilian;
        }

        internal override bool CanUseFaithToConvert()
        {
            return CanUseFaith(ConversionValue);
        }

        internal bool CanUseFaithToHeal()
        {
            int healCost = HealCost;
            return CanUseFaith(healCost);
        }

        /// <summary>
        /// Spending faith counts toward stats for the local player and starts the activity buff.
        /// </summary>
        internal void UseOwnFaith(int faithUsed)
        {
            ContainingFaith -= faithUsed;
            if(IsLocalPlayerFaction)
            {
                Achievements.IncrementStats(EStats.FaithSpent, faithUsed);
            }
            StartModifier(ModifierDescriptor.EModifierType.ActivityBuff);
        }

        internal override void Select()
        {
            base.Select();
            TryToActivateRangeIndicator();
        }

        internal override void Deselect()
        {
            base.Deselect();
            if (PersonType == EPersonType.Turret || PersonType == EPersonType.Cyberdog || PersonType == EPersonType.ScanningDrone)
            {
                DisableRangeIndicator();
                DisableBlastRadiusIndicator();
            }
        }

        /// <summary>
        /// Turrets show their interaction range with hostile-visibility particles, cyberdogs their
        /// approach distance, and scanning drones their detection distance in the local or unit
        /// colour.
        /// </summary>
        private void TryToActivateRangeIndicator()
        {
            if (PersonType == EPersonType.Turret)
            {
                SetBlastRadiusIndicator(InteractionActivationRange());
                BlastRadiusIndicator.shouldShowParticles = IsNonHiddenHostile;
            }
            else if (PersonType == EPersonType.Cyberdog)
            {
                SetBlastRadiusIndicator(GameMechanicsParameters.distances.cyberdogApproachDistance);
            }
            else if (PersonType == EPersonType.ScanningDrone)
            {
                var skillIndicators = GameFlowController.i.GameMechanicsParameters.colors.skillIndicators;
                Color inRangeColor = skillIndicators.unitsRangeColor;
                if (_cult.IsLocalPlayerTeam)    // Then material will be of player's color
                    inRangeColor = skillIndicators.inRangeColor;

                SetRangeIndicator(Distances.hideInCrowdDetectionDistance, inRangeColor);
            }
        }

        private bool IsNonHiddenHostile(PersonObject unit)
        {
            return !unit.HasHiddenIdentity && IsHostileTo(unit);
        }

        /// <summary>
        /// Applied only when some animator parameter name contains the idle's name. It starts that
        /// animation, forces the rotation and marks the unit idled.
        /// </summary>
        internal void SetSpecialIdleState(ECitizensSpecialIdle specialIdleAnimation, Vector3 forcedRotationInEuler)
        {
            _specialIdleAnimationName = specialIdleAnimation.ToString();
            if (HasAnimation(_specialIdleAnimationName))
            {
                var hash = AnimationParameters.GetSpecialIdleHash(specialIdleAnimation);
                StartAnimation(hash);
                MovementCommander.ForceRotation(true, forcedRotationInEuler);
                Idled = true;
            }
        }

        /// <summary>
        /// Does nothing unless a special idle name is stored; the name is cleared before unmarking.
        /// </summary>
        internal void ResetSpecialIdleState()
        {
            if (_specialIdleAnimationName != string.Empty)
            {
                ForceImmediateIdle();
                _specialIdleAnimationName = string.Empty;
                MovementCommander.StopForcingRotation();
                Idled = false;
            }
        }

        /// <summary>
        /// Copies bool, int and float parameters and the current state on layer 0 from the main
        /// animator so a new animator starts in step; triggers are not copied.
        /// </summary>
        public void AddAnimator(Animator newAnimator)
        {
            if (MainAnimator != null)
            {
                var allParameters = MainAnimator.parameters;
                foreach (var parameter in allParameters)
                {
                    if (parameter.type == AnimatorControllerParameterType.Bool)
                    {
                        newAnimator.SetBool(parameter.name, MainAnimator.GetBool(parameter.name));
                    }
                    else if (parameter.type == AnimatorControllerParameterType.Int)
                    {
                        newAnimator.SetInteger(parameter.name, MainAnimator.GetInteger(parameter.name));
                    }
                    else if (parameter.type == AnimatorControllerParameterType.Float)
                    {
                        newAnimator.SetFloat(parameter.name, MainAnimator.GetFloat(parameter.name));
                    }
                }
                newAnimator.Play(MainAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash, 0);
            }
            PersonObjectAnimators.Add(newAnimator);
        }

        private bool HasAnimation(EAnimationParameter parameter)
        {
            return HasAnimation(parameter.ToString());
        }

        /// <summary>
        /// Matches by substring of the parameter names.
        /// </summary>
        private bool HasAnimation(string parameterName)
        {
            var parameters = MainAnimator.parameters.ToList();

            return parameters.Any(parameter => parameter.name.Contains(parameterName));
        }

        internal void StartAnimation(EAnimationParameter animationParameter)
        {
            var animationHash = @AnimationParameters.GetPersonHash(animationParameter);
            StartAnimation(animationHash);
        }

        /// <summary>
        /// Dead units only accept the Dead parameter. The parameter's type on the main animator
        /// decides whether a bool is set or a trigger fired, and that is applied to every animator;
        /// unknown hashes do nothing.
        /// </summary>
        private void StartAnimation(int animationHash)
        {
            if (!IsDead() || (animationHash == AnimationParameters.GetPersonHash(EAnimationParameter.Dead) && MainAnimator != null))
            {
                var parameters = MainAnimator.parameters.ToList();
                var parameterToChange =
                    parameters.FirstOrDefault(p => p.nameHash == animationHash);
                if (parameterToChange != null)
                {
                    if (parameterToChange.type == AnimatorControllerParameterType.Bool)
                    {
                        SetBoolInAllAnimators(animationHash);
                    }
                    else if (parameterToChange.type == AnimatorControllerParameterType.Trigger)
                    {
                        SetTriggerInAllAnimators(animationHash);
                    }
                }
            }
        }

        private void SetBoolInAllAnimators(int animationHash)
        {
            foreach (var animator in PersonObjectAnimators)
            {
                animator.SetBool(animationHash, true);
            }
        }

        private void SetTriggerInAllAnimators(int animationHash)
        {
            foreach (var animator in PersonObjectAnimators)
            {
                animator.SetTrigger(animationHash);
            }
        }

        internal void StopAnimation(EAnimationParameter animationParameter)
        {
            var animationHash = AnimationParameters.GetPersonHash(animationParameter);
            StopAnimation(animationHash);
        }

        /// <summary>
        /// Animators without a controller are skipped.
        /// </summary>
        private void StopAnimation(int animationHash)
        {
            foreach (var animator in PersonObjectAnimators)
            {
                if (animator.runtimeAnimatorController != null)
                {
                    animator.SetBool(animationHash, false);
                }
            }
        }

        private void StopAnimation(string parameterName)
        {
            foreach (var animator in PersonObjectAnimators)
            {
                if (animator.runtimeAnimatorController != null)
                {
                    animator.SetBool(parameterName, false);
                }
            }
        }

        internal void ForceImmediateIdle()
        {
            ForceImmediateAnimation(EAnimationParameter.Idle);
            ForceAnimation("IdleState");
        }

        /// <summary>
        /// Clears every bool before setting one, so only one bool is on afterwards; on dead units
        /// the clearing step does nothing.
        /// </summary>
        internal void ForceImmediateAnimation(EAnimationParameter parameter)
        {
            DeactivateAllBoolsInAnimator();
            StartAnimation(parameter);
        }

        private void DeactivateAllBoolsInAnimator()
        {
            if (!IsDead() && MainAnimator != null)
            {
                var allBoolParameters = MainAnimator.parameters;
                foreach (var parameter in allBoolParameters)
                {
                    if (parameter.type == AnimatorControllerParameterType.Bool)
                    {
                        StopAnimation(parameter.name);
                    }
                }
            }
        }

        private void ForceAnimation(string animatorStateName)
        {
            foreach (var animator in PersonObjectAnimators)
            {
                animator.Play(animatorStateName);
            }
        }

        public void SetAnimationActionMultiplier(float actionMultiplier)
        {
            SetFloatInAllAnimators(EAnimationParameter.ActionMultiplier, actionMultiplier);
        }

        private void SetFloatInAllAnimators(EAnimationParameter parameter, float value)
        {
            var hash = AnimationParameters.GetPersonHash(parameter);
            SetFloatInAllAnimators(hash, value);
        }

        private void SetFloatInAllAnimators(int hash, float value)
        {
            foreach (var animator in PersonObjectAnimators)
            {
                animator.SetFloat(hash, value);
            }
        }

        internal void SetIntInAllAnimators(EAnimationParameter parameter, int value)
        {
            var hash = AnimationParameters.GetPersonHash(parameter);
            SetIntInAllAnimators(hash, value);
        }

        private void SetIntInAllAnimators(int hash, int value)
        {
            foreach (var animator in PersonObjectAnimators)
            {
                animator.SetInteger(hash, value);
            }
        }

        internal void SetAnimatorSpeed(float animatorSpeed)
        {
            foreach (var animator in PersonObjectAnimators)
            {
                animator.speed = animatorSpeed;
            }
        }

        /// <summary>
        /// Returns the length of the last clip with that exact name, or 0 when none matches.
        /// </summary>
        internal float AnimationLength(string animationName)
        {
            var animationTime = 0f;
            var controller = MainAnimator.runtimeAnimatorController;
            foreach (var clip in controller.animationClips)
            {
                if (String.Equals(clip.name, animationName))
                {
                    animationTime = clip.length;
                }
            }
            return animationTime;
        }

        /// <summary>
        /// Returns the time of the last matching event in matching clips, or 0.
        /// </summary>
        internal float EventTime(string animationName, string eventName)
        {
            var eventTime = 0f;
            var controller = MainAnimator.runtimeAnimatorController;
            foreach (var clip in controller.animationClips)
            {
                if (clip.name == animationName)
                {
                    var events = clip.events.ToList();
                    foreach (var animationEvent in events)
                    {
                        if (animationEvent.functionName == eventName)
                        {
                            eventTime = animationEvent.time;
                        }
                    }
                }
            }

            return eventTime;
        }

        internal override void StopHealing(PersonObject healer)
        {
            this.EffectsHandler.StopBeingHealed(healer);
        }

        internal override void StopBeingConverted(PersonObject converter)
        {
            this.EffectsHandler.StopBeingConverted(converter);
        }

        /// <summary>
        /// The type of the spawned skill chooses which cooldown to activate and which spawn flag to
        /// clear; the cooldown's remaining time is then handed to SpawnDogAfterTime.
        /// </summary>
        internal void ActivateCooldownOnSkillSpawnDeath(OnMapObject spawnedSkill)
        {
            PersonObject skill = spawnedSkill as PersonObject;
            ActionBase.PossibleActions cooldownType = ActionBase.PossibleActions.SetCyberdogAction;
            if (skill.PersonType == EPersonType.Cyberdog)
            {
                cooldownType = ActionBase.PossibleActions.SetCyberdogAction;
                hasSpawnedDog = false;
            }
            else if (skill.PersonType == EPersonType.ScanningDrone)
            {
                cooldownType = ActionBase.PossibleActions.SendPatrollingDroneAction;
                hasSpawnedDrone = false;
            }
            else if (skill.PersonType == EPersonType.Turret)
            {
                cooldownType = ActionBase.PossibleActions.PlaceTurretAction;
                hasSpawnedTurret = false;
            }

            Cooldown cooldown = GetSkillCooldown(cooldownType);
            if (cooldown != null)
            {
                cooldown.actionActivated = true;
                SpawnDogAfterTime(cooldown.timeLeft);
            }
        }

        /// <summary>
        /// Example: _timer at 120 with 15 seconds left schedules the spawn at 135.
        /// </summary>
        private void SpawnDogAfterTime(float time)
        {
            _waitingForCyberDogSpawn = true;
            _newCyberDogSpawnTime = _timer + time;
        }

        public bool IsUnderEffectOf(ModifierDescriptor.EModifierType modifierType)
        {
            return modifierController.HasModificator(modifierType);
        }

        /// <summary>
        /// Prophet models, resurrecting units and Falin in Mission 8 are kept after death.
        /// </summary>
        internal override bool ShouldCleanAfterDeath()
        {
            return !IsResurrecting && !IsProphetModel && !IsFallinOnM8();
        }

        private bool IsFallinOnM8()
        {
            return PersonType==EPersonType.Falin && MapSettings.sceneName.Equals("Mission 8");
        }

        internal void ChangeStateToIdle()
        {
            StateMachine.ChangeState(ActiveInteraction.GetIdleState());
        }

        /// <summary>
        /// After Resurrect, the local player's prophet returns to the specials list and the camera,
        /// the effect plays, and the idle state and resurrect event follow before the flag clears.
        /// </summary>
        internal void ResurrectProphet()
        {
            Resurrect();
            if (Cult.IsLocalPlayerFaction)
            {
                CGC.i.PersonManager.specialsList.Add(this);                
                CGC.i.PersonManager.GotoPersonPositionButDontChoose(gameObject);
                CGC.i.marqueeSelection.FillAllUnits(transform);
            }
            var resurrectionPrefab = GameFlowController.i.PrefabsManager.Particles.ProphetResurrection;
            CGC.i.poolManager.SpawnAndDespawnAfter(resurrectionPrefab, transform.position, 5F);
            ChangeStateToIdle();
            InvokeResurrectEvent();
            IsResurrecting = false;
        }

        /// <summary>
        /// Revives with full HP and a cleared map pointer, resets the target and order, and starts
        /// guarding where it stands.
        /// </summary>
        internal void Resurrect()
        {
            person.IsDead = false;
            model.SetActive(true);
            StopAnimation(EAnimationParameter.Dead);
            ForceImmediateIdle();
            var prophetDrones = model.GetComponentInChildren<ProphetDrones>();
            if (prophetDrones != null)
            {
                prophetDrones.ShowNewDrones();
            }
            Hp = MaxHp;
            mapPointer.Set(null);
            // Undoes what DeadState stopped: the commander, its movement and the stand-still.
            MovementCommander.enabled = true;
            MovementCommander.EnableMovement();
            MovementCommander.StandStill(false);
            Target = null;
            GuardPlaceStrategy strategy = new GuardPlaceStrategy(person);
            person.ActiveStrategy = strategy;
            person.OrderInteraction = null;
        }

        /// <summary>
        /// Adds the unit to the glossary on first sight and shows the aggressive civilian tutorial
        /// once if tutorials are on.
        /// </summary>
        internal override void CustomOnBecameVisible() 
        {
            if(!_isUnitAlreadyInGlossary)
            {
                _isUnitAlreadyInGlossary = true;
                AddToGlossary();
            }

            if (!CGC.i.userProgress.aggressiveCivilianTutorialWasShown &&
                !GameMechanicsParameters.gameMechanics.tutorialsDeactivated &&
                IsAggressiveCivilian)
            {
                CGC.i.userProgress.aggressiveCivilianTutorialWasShown = true;
                CGC.i.uiController.ShowSplashWindow("Tutorial|AgressiveCivilians");
            }
        }

        /// <summary>
        /// Needs both flags set. Enemy units can always be converted when the converting player
        /// allows it; otherwise the believer limit decides.
        /// </summary>
        internal override bool CanBeConverted(Cult newCult)
        {
            if (canBeConverted && DescriptorOfThisObject.isConvertable)
            {
                return ((!Cult.IsNeutral && newCult.player.CanAlwaysConvertEnemies)
                       || newCult.CheckBelieversLimit());
            }
            return false;
        }

        /// <summary>
        /// Faith is paid before the healed unit receives HP through Pray.
        /// </summary>
        public void Heal(PersonObject healedUnit)
        {
            UseOwnFaith(HealCost);
            healedUnit.Pray(this);
        }

        public float AttackingRetreatDistance(OnMapObject target)
        {
            float retreatDistance = Distances.attackingRetreatDistanceHuman;
            if (Cult == global::Cult.Cult.NeutralCult() || 
                Cult.player is ComputerPlayer)
            {
                retreatDistance = Distances.attackingRetreatDistanceComputer;
            }
            return CalculateMaxDistance(target, retreatDistance);
        }

        /// <summary>
        /// Takes the larger of the given distance and the interaction's activation distance, then
        /// adds both radii. Example: 8 against 10, radii 1.5 and 1.5 gives 13.
        /// </summary>
        private float CalculateMaxDistance(OnMapObject target, float distance)
        {
            float radiusSum = radius;
            radiusSum += target != null ? target.radius : 0;
            return Mathf.Max(distance, person.ActiveInteraction.ActivationDistance) + radiusSum;
        }

        public float AttackingApproachDistance(OnMapObject target)
        {
            float followDistance = Distances.attackingAproacherDistanceHuman;
            if (Cult == global::Cult.Cult.NeutralCult() ||
                Cult.player is ComputerPlayer)
            {
                followDistance = Distances.attackingAproacherDistanceComputer;
            }
            return CalculateMaxDistance(target, followDistance);
        }

        public float SqrAttackingApproachDistance(OnMapObject myTarget)
        {
            float distance = AttackingApproachDistance(myTarget);
            return distance * distance;
        }

        /// <summary>
        /// Picks a random surname, and a male or female first name by raw type; other types keep
        /// their first name.
        /// </summary>
        public void SetCitizenName()
        {
            person.surnameOfPerson = Person.surnames[(int)(Person.surnames.Length * UnityEngine.Random.value)];

            if (TruePersonType == EPersonType.ModelCitizen)
            {
                person.nameOfPerson = Person.males[(int)(Person.males.Length * UnityEngine.Random.value)];
            }
            else if (TruePersonType == EPersonType.WomanCitizen)
            {
                person.nameOfPerson = Person.females[(int)(Person.females.Length * UnityEngine.Random.value)];
            }

            gameObject.name = person.nameOfPerson;
        }

        /// <summary>
        /// Neutral units fight only when either side runs the aggressive civilian strategy.
        /// </summary>
        internal override bool CanFightAsNeutral(PersonObject target)
        {
            return IsNeutralTo(target) &&
                   (person.ActiveStrategy.StrategyType == Strategy.PossibleStrategies.AggressiveCivilianStrategy ||
                    target.person.ActiveStrategy.StrategyType == Strategy.PossibleStrategies.AggressiveCivilianStrategy);
        }

        protected override void GrantFinishConvertingAchievement()
        {
        }

        internal void CustomFixedUpdate()
        {
            if (_effectsHandler != null)
            {
                EffectsHandler.CustomFixedUpdate();
            }
        }

        /// <summary>
        /// Consumes the stop request set when the target was lost, only for fighting or converting
        /// units that are idle, targetless, alive, without an order and not waiting near a
        /// building.
        /// </summary>
        internal void CustomLateUpdate()
        {
            if (_shouldUnitBeStoppedInLateUpdate && 
                person.ActiveStrategy.StrategyType != Strategy.PossibleStrategies.WaitNearBuildingStrategy
                && person.OrderStrategy == null && DoesntHaveTarget && !IsMoving && !IsDead())
            {
                if (person.ActiveInteraction as Fight != null || 
                    person.ActiveInteraction as Convert != null)
                {
                    _shouldUnitBeStoppedInLateUpdate = false;
                    person.OrderInteraction = null;
                    MovementCommander.Stop();
                }
            }
        }

        /// <summary>
        /// HP is zeroed before DamageVisualisation so its kill branch runs.
        /// </summary>
        public override void Kill(PersonObject killer)
        {
            if (Hp > float.Epsilon)
            {
                Hp = 0;
            }
            DamageVisualisation(killer);
            base.Kill(killer);
        }

        public void AddUpdateableBehaviour(IUpdateable behaviour)
        {
            _updateableBehaviours.Add(behaviour);
        }

        public void RemoveUpdateableBehaviour(IUpdateable behaviour)
        {
            _updateableBehaviours.Remove(behaviour);
        }

        private readonly List<IUpdateable> _updateableBehaviours = new List<IUpdateable>();

        /// <summary>
        /// Faith is set to half the capacity, for example 50 becomes 25; healers also switch auto
        /// heal on.
        /// </summary>
        internal override void ForceInstantConvertFromJob(Cult newCult, bool changeStrategyIfFinished = true, bool playEffects = false)
        {
            base.ForceInstantConvertFromJob(newCult, changeStrategyIfFinished, playEffects);
            ContainingFaith = Mathf.RoundToInt(MaxContainingFaith * 0.5f);
            // If he can be healer, he has auto heal activated
            if (CanIDo(Interaction.Interactions.Heal))
            {
                actionSettings.AutoHealOn = true;
                person.SetDefaultActiveInteractionAndStrategy();
            }
        }

        /// <summary>
        /// Creates the cooldown when missing, then activates it; an unknown action is logged.
        /// </summary>
        internal void ActivateCooldown(ActionBase.PossibleActions actionType)
        {
            ActionBase action = MyActions.FirstOrDefault(a => a.actionType == actionType);
            if (action != null)
            {
                Cooldown cooldown = GetSkillCooldown(actionType);
                if (cooldown == null)
                {
                    cooldown = action.CreateCooldown(true);
                }
                cooldown.actionActivated = true;
            }
            else
            {
                Debug.LogError($"PersonObject cant find action {actionType}");
            }
        }

        /// <summary>
        /// Primitive fields load first, then components, stats, descriptor and model, and only then
        /// the saved target, flags, destination and HP, so the model rebuild does not overwrite
        /// them.
        /// </summary>
        public void LoadCustomData(ES3File reader, ref PersonObjectCustomSavedData customData)
        {
            SaveGameManager.Instance.LoadPrimitiveData<PersonObject>(reader, this);
            Init();
            SetInfo();
            InitializeFromDescriptor();
            CreateOrUpdateModel();
            Target = customData.target;
            OrderTargeting = customData.orderTargeting;
            BlockAutoTargeting = customData.blockAutoTargeting;
            MovementCommander.LoadDestination(customData.destination);
            Hp = customData.hp;
        }

        /// <summary>
        /// Draws approach range in blue, retreat range in red and vision in green.
        /// </summary>
        private void OnDrawGizmosSelected()
        {
            if (GameMechanics.drawPersonDistancesGizmos)
            {
                Gizmos.color = Color.blue;
                var distance = (Cult == global::Cult.Cult.NeutralCult() || Cult.player is ComputerPlayer) ? Distances.attackingAproacherDistanceComputer : Distances.attackingAproacherDistanceHuman;
                var maxDistance = CalculateMaxDistance(Target, distance);
                Gizmos.DrawWireSphere(transform.position, maxDistance);
                Gizmos.color = Color.red;
                distance = (Cult == global::Cult.Cult.NeutralCult() || Cult.player is ComputerPlayer) ? Distances.attackingRetreatDistanceComputer : Distances.attackingRetreatDistanceHuman;
                maxDistance = CalculateMaxDistance(Target, distance);
                Gizmos.DrawWireSphere(transform.position, maxDistance);
                Gizmos.color = Color.green;
                Gizmos.DrawWireSphere(transform.position, personStats.VisualRange);
            }
        }


        internal override void CalculateNextPartialDestinationTo(Vector3 finalDestination, Action<List<Vector3>> callback)
        {
            MovementCommander.CalculateNextPartialDestinationTo(finalDestination, callback);
        }

        public void SetShadows(bool state)
        {
            fakeShadow.SetActive(state);
        }

        public bool CanUseFaithForSkill(ActionDescriptor actionDescriptor)
        {
            var action = GetAction(actionDescriptor.actionType);
            return !action.IsBlockedByFaithThreshold;
        }

        /// <summary>
        /// The callback is attached only if the forced move produced a MoveToPositionStrategy
        /// order.
        /// </summary>
        public void RunFromSermon(Vector3 destination, Action<Person> callback)
        {
            OrderMoveToDestinationForce(destination);
            if (person.OrderStrategy != null && 
                person.OrderStrategy.StrategyType == Strategy.PossibleStrategies.MoveToPositionStrategy)
            {
                person.OnOrderStrategyChange += callback;
            }
        }
    }
}
