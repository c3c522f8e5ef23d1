/*
 * Abstract base component for units and buildings on the game map, tying Photon networking to
 * fog-of-war visibility, faith and conversion, health and damage, targeting, selection and save
 * data. Awake creates the shared MapObject, registers the object with the person manager and calls
 * Init to cache sibling components. InitializeFromDescriptor then loads the descriptor that
 * supplies actions, interaction lists, movability and face. The RPC handlers here act only on
 * non-master clients, while the faction and action paths send from the master. Health, max health,
 * cult and closeToProphetDistance travel through OnPhotonSerializeView. Visibility flows from
 * FogOfWarWork through ShouldBeShown into renderers, images and the map pointer, and listeners
 * attach through Register methods, several of which return a closure that detaches them again.
 */
#pragma warning disable 0693
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Apex.Units;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Serialization;
using Sirenix.OdinInspector;
using Cult.AI;
using DG.Tweening;
using DRADEVO.Utilities.Unity;
using RentaTro;
using RentaTro.AchievementsAndLeaderboards;
using Photon;
using UnityEngine.Assertions;
using Apex.StateMachines;
using Random = System.Random;
using static DRADEVO.Utilities.General.Helpers;

namespace Cult {
	/// <summary>
	/// Subclasses must supply Earn, Pray and IsDead, and they override the many virtual hooks that
	/// are empty or return fixed defaults here.
	/// </summary>
	public abstract class OnMapObject : PunBehaviour, UpdatedObject, ISavable, IViewableData, IPosition {
		/// <summary>
		/// Save writes this as its int value and Load casts it back, so reordering or inserting
		/// members changes what existing saves load as.
		/// </summary>
		public enum ELevel {
			First,
			Second,
			Third
		}
		
		#region Events
		/// <summary>
		/// Protected so subclasses can raise it; RegisterOnPromoted and UnregisterOnPromoted add
		/// and remove handlers.
		/// </summary>
		protected Action<OnMapObject> _onPromoted;
		/// <summary>
		/// These callback fields are private and reached only through the Register and Unregister
		/// methods further down; the hover, select, deselect, level-up and death registrations
		/// return a closure that removes the same handler.
		/// </summary>
		private Action _onHoverEnter;
		private Action _onHover;
		private Action _onHoverExit;
		private Action<OnMapObject> _onLevelUp;
		private Action<OnMapObject> _onDeath;
		private Action<OnMapObject> _onSelected;
		private Action<OnMapObject> _onDeselected;
		private Action<OnMapObject> _onBeingSeen;
		private Action<OnMapObject> _onStatisticsChanged;
		/// <summary>
		/// Receives the signed change in health passed by the Hp setter, not the new value.
		/// </summary>
		private Action<float> _onHealthChanged;
		private Action<float> _onFaithChanged;
		[HeaderAttribute("On Map Object Variables")]
		#endregion Events
		private MapObject _mapObject;
		[HideInInspector]
		public Interaction defaultInteraction;
		#region Models
		[HideInInspector]
		public GameObject model;
		[SerializeField]
		protected ModelInfo _currentModel;
		//other 3d objects
		public List<GameObject> TurnOffWhenInvisible = new List<GameObject>();
		/// <summary>
		/// OnVisibilityChangeBehaviour activates these only when the object becomes shown and never
		/// deactivates them; TurnOffWhenInvisible is only ever deactivated there.
		/// </summary>
		public List<GameObject> TurnOnWhenVisible = new List<GameObject>();
		#endregion Models
		/// <summary>
		/// FormerlySerializedAs keeps values saved under the older misspelled field name. The flag
		/// also decides whether the first bar shows health or a fixed full grey bar.
		/// </summary>
		[FormerlySerializedAs("destoryable")]
		public bool isDestroyable = true;
		internal bool shouldBeUpdated = true;
		internal bool showWorldDescription = true;
		internal bool targetable = true;
		/// <summary>
		/// Read through the virtual attachedPeople property, which subclasses may redirect to
		/// another list.
		/// </summary>
		public List<PersonObject> _attachedPeople = new List<PersonObject>();
		public int maxAttachedPeople;
		internal List<PersonObject> peopleInside = new List<PersonObject>();
		public float radius;
		public bool canBeFollowed;
		public bool isSelected;
		public bool ShowTheObjectNoMatterWhat;
		public bool controlIsBlocked;
		public MapPointer mapPointer;
		/// <summary>
		/// Renderers switched on and off together by fog of war; filled only through
		/// AddToRenderers.
		/// </summary>
		internal List<Renderer> renderers = new List<Renderer>();
		internal List<AdjustToPlayerColorHandler> colorAdjustableObjects = new List<AdjustToPlayerColorHandler>();
		[HideInInspector]
		public List<ModelCorner> ModelCorners = new List<ModelCorner>();
		/// <summary>
		/// Time stamp of the last true-to-false change of _shouldBeShown, used to keep
		/// ShouldBeShown true for one more second.
		/// </summary>
		protected float _shouldBeShownTimeSetFalse;
		protected bool _shouldBeShown;
		protected bool _shouldUnitBeStoppedInLateUpdate;
		/// <summary>
		/// FogOfWarWork does nothing until this is true, so visibility stays untouched before a
		/// model has been picked.
		/// </summary>
		protected bool _modelWasPicked;
		protected bool _isFreezed;
		protected float _startTime;
		/// <summary>
		/// Damage gathered for the current hit; doDamage subtracts it from Hp and then resets it to
		/// zero.
		/// </summary>
		protected float _currentlyDamageDone;
		/// <summary>
		/// UI images that FogOfWarWork switches together with the renderers; filled by
		/// AddChildrenImagesToFogOfWar.
		/// </summary>
		protected List<UnityEngine.UI.Image> _fogOfWarRelateImages = new List<UnityEngine.UI.Image>();
		protected BorderIndicator _borderIndicator;
		
		public ParticleSystem onMouseOverParticle;
		protected bool _isOutlineOn;

		private Revealer _fowRevealer;
		
		/// <summary>
		/// Objects currently converting this one. The first entry decides ConvertingCult, so its
		/// cult blocks others until the list empties.
		/// </summary>
		protected List<OnMapObject> _converters = new List<OnMapObject>();
		public event Action OnDescriptorInitialized;
		public event Action OnResurrect;
		public event Action<OnMapObject> OnCultChanged;
		public event Action<OnMapObject> OnStateChanged;
		public event Action OnDestroyEvent;
		public event Action<OnMapObject> OnBeforeTargetChanged;

		/// <summary>
		/// Default lifetime used when an effect is spawned through SpawnInPositionAndLaterDespawn
		/// with only an offset.
		/// </summary>
		private const float DEFAULT_DESPAWN_TIME = 5f;
		
		/// <summary>
		/// Reads true while the flag is set or for under one second after it was cleared. Example:
		/// cleared at time 10.0, still true at 10.5, false from 11.0 on, which keeps objects from
		/// flickering at fog edges.
		/// </summary>
		protected bool ShouldBeShown {
			get => CGC.time - _shouldBeShownTimeSetFalse < 1f || _shouldBeShown;
			set {
				// Stamps the time only on a true-to-false change, so repeated false writes do not
				// extend the one-second grace.
				if (_shouldBeShown && value == false) {
					_shouldBeShownTimeSetFalse = CGC.time;
				}

				_shouldBeShown = value;
			}
		}
		/// <summary>
		/// Fired from TryConvert once, when the first converter starts and no cult was converting
		/// yet.
		/// </summary>
		public event Action<Cult> OnConversionStarted;
		public event Action OnConversionStopped;
		internal event Action<OnMapObject> onPromotionCancelled;

		/// <summary>
		/// Defaults to true; when false a prophet prefers Convert over Fight, and
		/// ExecuteAttackOrConvertToPosition picks the convert action.
		/// </summary>
		[SerializeField]
		private bool _isInFightMode = true;

		public bool IsInFightMode {
			get => _isInFightMode;
			set => _isInFightMode = value;
		}
		
		[ReadOnly]
		public AI.AiSquad myAiSquad;

		/// <summary>
		/// Copies _whatCanIDo into a new array; valid only after InitializeFromDescriptor has
		/// filled the list, since ToArray on a null list throws.
		/// </summary>
		public Interaction.Interactions[] MyInteractions => _whatCanIDo.ToArray();
		
		internal GameObject shieldOfGod;
		
		private bool _isShownForLocalPlayer;
		private bool _isVisible;
		internal bool destroyed;
		internal bool diedByRpc;
		internal bool isInsideOfTheBuilding;
		
		internal bool godModeEnabled;
		
		/// <summary>
		/// Cached fog-of-war cell index, rewritten by reference in ShouldThisObjectBeShown and
		/// reused while the object stays near its last check.
		/// </summary>
		internal int fogOfWarCoordinate;
			
		/// <summary>
		/// Stamped on every conversion step and every instant conversion.
		/// </summary>
		internal float lastTimeChangedConvertedValue;

		
		private bool _wasSeenOnce;

		private bool _settingTargetFromRpc;
		
		internal float lastTimeTargetUnNulified;
		internal float lastTimeHitTarget;
		

		protected bool _isUnitAlreadyInGlossary;
		private int _faction;
		internal bool IsLocalPlayerFaction => Cult.IsLocalPlayerFaction;
		internal bool IsLocalPlayerTeam => Cult.IsLocalPlayerTeam;

		protected int _containingFaith;
		
		internal float closeToProphetDistance;

		private float _visionRange;

		internal int sortPriority;

		public Vector3 deltaDestinationInSquad;

		internal bool isFurious;

		/// <summary>
		/// Each write also reports this object to its cult through Cult.Attacked, so setting it has
		/// a side effect beyond the time stamp.
		/// </summary>
		public float LastTimeBeingAttacked {
			get => _lastTimeBeingAttacked;
			protected set {
				_lastTimeBeingAttacked = value;
				Cult.Attacked(this);
			}
		}

		/// <summary>
		/// Squared radius for comparing against sqrMagnitude values without taking a square root.
		/// </summary>
		internal float SqrRadius => radius * radius;

		public bool IsMovable {
			get => _mapObject.IsMovable;
			set => _mapObject.IsMovable = value;
		}

		/// <summary>
		/// Picks the minimap pointer colour from this object's cult player colour: Blue maps to the
		/// enemy colour, Red to the player colour, White and any other value to the neutral colour.
		/// Reading Cult first replaces a missing cult with the neutral cult.
		/// </summary>
		public void SetMapPointer(bool set = false) {
			Color pointerColor;
			var colors = CGC.i.colorCoding.runtimeColors.playersColors;
			switch (Cult.player.PlayerColor) {
				case PlayersControler.TeamColor.Blue: {
					pointerColor = colors.enemyMinimapPointerColor;
					break;
				}
				case PlayersControler.TeamColor.Red: {
					pointerColor = colors.playerMinimapPointerColor;
					break;
				}
				case PlayersControler.TeamColor.White: {
					pointerColor = colors.neutralMinimapPointerColor;
					break;
				}
				default: {
					pointerColor = colors.neutralMinimapPointerColor;
					break;
				}
			}

			// The colour is computed even without a pointer, but applied only when a MapPointer
			// component was found in Awake.
			if (mapPointer != null) {
				mapPointer.SetColor(pointerColor);
			}
		}

		/// <summary>
		/// Target of DoActionOnClient; the master already ran the action, so only other clients
		/// look it up and execute it.
		/// </summary>
		[PunRPC]
		public void RpcDoAction(ActionBase.PossibleActions act) {
			if (!PhotonNetwork.isMasterClient) {
				var action = GetAction(act);
				action.TryToExecute();
			}
		}

		/// <summary>
		/// Only the master broadcasts; the RPC name string must match the method name above, or
		/// Photon cannot route the call.
		/// </summary>
		public void DoActionOnClient(ActionBase.PossibleActions act) {
			if (PhotonNetwork.isMasterClient) {
				photonView.RPC("RpcDoAction", PhotonTargets.Others, act);
			}
		}

		/// <summary>
		/// Throttle for the low-faith voiceover: waits the configured repeat time, then clears the
		/// handle so UseLowFaithVoiceOverIfNeeded may start another.
		/// </summary>
		private IEnumerator LowFaithVoiceover() {
			yield return new WaitForSeconds(GameMechanicsParameters.personStatistics.lowFaithVoiceoverRepeatWait);
			_lowFaithVoiceover = null;
		}

		private void OnDrawGizmos() {
			Gizmos.DrawIcon(transform.position + Vector3.up, "Revealer.png");
		}

		/// <summary>
		/// Non-master side of ChangeFaction; because those clients are not master, the call below
		/// does not broadcast again.
		/// </summary>
		[PunRPC]
		private void RpcChangeFaction(int _Faction) {
			if (!PhotonNetwork.isMasterClient) {
				ChangeFaction(_Faction);
			}
		}

		/// <summary>
		/// Silently does nothing when this object lacks the action or the action is not usable;
		/// otherwise sets its target, then tries to execute it.
		/// </summary>
		internal void UseAction(ActionBase.PossibleActions actionType, OnMapObject onMapObject = null, Vector3? targetPosition =null) {
			var action = GetAction(actionType);
			if (action != null) {
				if (action.IsUsable) {
					action.PickTarget(onMapObject, targetPosition);
					action.TryToExecute();
				}
			}
		}

		#region Factions

		/// <summary>
		/// Acts only with fog of war enabled, an existing revealer and a different faction, so
		/// repeated calls with the same value cost nothing.
		/// </summary>
		public void ChangeFaction(int _faction) {
			if (GameMechanics.FogOfWar) {
				if (_fowRevealer != null && Faction != _faction) {
					// The revealer must reference this game object before it is re-registered.
					if (_fowRevealer.RevealerObject == null) {
						_fowRevealer.RevealerObject = gameObject;
					}

					// The Faction setter recomputes the revealer's bitmask before the revealer is
					// rebuilt from the descriptor.
					Faction = _faction;
					InitializeFoWRevealerFromDescriptor();
					
					// Only the master forwards the change; clients apply it through
					// RpcChangeFaction.
					if (PhotonNetwork.isMasterClient) {
						photonView.RPC("RpcChangeFaction", PhotonTargets.Others, _faction);
					}
				}
			}
		}
		#endregion Factions

		/// <summary>
		/// Uses the given descriptor when present, otherwise the object's own descriptor, and
		/// copies its face sprite.
		/// </summary>
		protected virtual void SetFace(OnMapObjectDescriptor mapObjectDescriptor = null) {
			var descriptorAfterNullCheck = mapObjectDescriptor != null ?  mapObjectDescriptor : DescriptorOfThisObject;
			face = descriptorAfterNullCheck.face;
		}

		internal float _hp;
		internal float _maxhp;
		internal float gainScore;
		
		internal virtual string DisplayedName => DescriptorOfThisObject.DisplayedName;

		internal Cult _cult;

		internal Sprite face;
		internal MinionInfo minionInfo;
		private float _lastTimeLostHp;
		private float _converterSetTime;
		internal BloodManager bloodManager;
		internal List<Cooldown> cooldownsList;
		internal GameObject beingConqueredParticle;
		internal OnMapObject objectInWhichIAm;
		internal UpgradeFill upgradeCircle;
		internal BoundPoint currentBoundPoint;
		internal ModifierController modifierController;
		internal ActionBase approachedAction;
		internal bool cannotBePaused;
		
		#region Properties

		/// <summary>
		/// Created on first read as a disabled child from the prefab; stays null if no projector
		/// prefab is configured.
		/// </summary>
		internal ConvertersProjector ConvertersProjector {
			get {
				if (_convertersProjector == null) {
					var projector = PrefabsManager.objectsToCreateIfNeeded.convertersProjector;
					if (projector != null) {
						_convertersProjector = Instantiate(projector, transform);
						_convertersProjector.Disable();
					}
				}

				return _convertersProjector;
			}
		}

		/// <summary>
		/// Falls back to the object's own transform when there is no model or the model has no
		/// chest transform.
		/// </summary>
		internal Transform ChestTransform {
			get {
				if (_currentModel != null) {
					if (_currentModel.chest != null) {
						return _currentModel.chest;
					}
				}
				return transform;
			}
		}
		
		private WorldDescriptor _worldDescriptor;
		/// <summary>
		/// Looked up once on first read; it stays null if the component is absent, and OnHoverExit
		/// checks for that.
		/// </summary>
		private WorldDescriptor WorldDescriptor {
			get {
				if (_worldDescriptor == null) {
					_worldDescriptor = GetComponent<WorldDescriptor>();
				}

				return _worldDescriptor;
			}
		}

		internal OnMapObject.ELevel Level { get; private set; } = ELevel.First;

		internal virtual bool IsAutoHealOn => false;
		internal virtual bool IsAutoConvertOn => false;

		internal bool CanConquer { get; private set; }
		
		internal bool CanShoot { get; private set; }

		private SkillIndicatorsManager _indicatorsManager;
		/// <summary>
		/// Spawned from the pool as a child on first read and initialised with this object;
		/// CancelAllIndicators, Deselect and DeinitializeIndicatorManager clear the reference so
		/// the next read spawns a fresh one.
		/// </summary>
		public SkillIndicatorsManager IndicatorsManager {
			get {
				if (_indicatorsManager == null) {
					SkillIndicatorsManager prefab = PrefabsManager.objectsToCreateIfNeeded.indicatorsManager;
					_indicatorsManager = PoolManager.Spawn(prefab, transform);
					_indicatorsManager.Initialize(this);
				}

				return _indicatorsManager;
			}
		}
		
		/// <summary>
		/// Percentage cut applied to hostile conversion in CalculateConversionAfterResistance; the
		/// base value of 0 means no cut.
		/// </summary>
		protected virtual int ConversionResistance => 0;
		[CanBeNull]
		protected OnMapObject FirstConverter => IsDuringConverting ? _converters[0] : null;
		[CanBeNull]
		internal Cult ConvertingCult => IsDuringConverting ? _converters[0].Cult : null;
		internal bool IsDuringConverting => _converters.Count > 0;

		internal bool IsAlive() {
			return !IsDead();
		}
		
		internal virtual bool HasHiddenIdentity => false;
		internal virtual bool HasKnownIdentityForLocalPlayer => true;

		/// <summary>
		/// True for under two seconds after the last attack stamp; uses Time.timeSinceLevelLoad,
		/// the same clock doDamage writes.
		/// </summary>
		internal bool beingAttacked => Time.timeSinceLevelLoad - LastTimeBeingAttacked < 2f;

		private const float BEING_ATTACKED_RELEASE_TIME = 2f;
		private float _lastTimeBeingAttacked;
		private float _lastTimeBled;

		//being conquered, converted etc.
		internal virtual bool IsDangerZone => false;

		//fight, gather resources
		public virtual bool IsDuringActionExecution => false;

		protected ConvertersProjector _convertersProjector;

		#endregion Properties

		#region ViewableData

		public EDescriptionState DescriptionState { get; }

		/// <summary>
		/// Neutral cults return no symbol.
		/// </summary>
		public Sprite FactionSymbol {
			get {
				if (Cult.IsNeutral == false) {
					return Cult.symbolMedium;
				}

				return null;
			}
		}

		public virtual string Title => DisplayedName;

		public virtual CategoryEntryData Category => new CategoryEntryData(MainCategory, RelationCategory);

		protected virtual ECategoryEntry MainCategory { get; }

		/// <summary>
		/// Neutral cults always rank as Neutral; everyone else is Allied for the local player's
		/// team and Hostile otherwise.
		/// </summary>
		protected virtual ECategoryEntry RelationCategory {
			get {
				if (Cult.IsNeutral) {
					return ECategoryEntry.Neutral;
				}

				return IsLocalPlayerTeam ? ECategoryEntry.Allied : ECategoryEntry.Hostile;
			}
		}

		public virtual string Description => DescriptorOfThisObject.GetMechanicDescription;

		public virtual MainStatisticsData MainStatisticsData { get; }

		public virtual StatisticsData StatisticsData { get; }

		public virtual CostData CostData { get; }

		public virtual LabelData LabelData { get; }

		public string Shortcut { get; }

		/// <summary>
		/// An entry is shown only while alive and with a non-empty title.
		/// </summary>
		public bool IsValid => IsDead() == false && string.IsNullOrEmpty(Title) == false;

		#endregion ViewableData

		/// <summary>
		/// Margin used by IsDamaged so float rounding does not mark full-health objects as damaged.
		/// </summary>
		private const float COMPARING_HP_TOLERANCE = 0.01f;

		private List<ActionBase> _myActions;

		#region TemporaryvaribalesOptimization

		/// <summary>
		/// What this object can do, filled from its descriptor; CanIDo, CanFight and MyInteractions
		/// all read it.
		/// </summary>
		private List<Interaction.Interactions> _whatCanIDo;
		private List<Interaction.Interactions> _whatAllyCanDoToMe;
		private List<Interaction.Interactions> _whatEnemyCanDoToMe;
		/// <summary>
		/// Actions this object unlocks, copied from the descriptor without duplicates.
		/// </summary>
		private List<ActionBase.PossibleActions> _whatTechnologyUnlocks = new List<ActionBase.PossibleActions>();

		#endregion TemporaryvaribalesOptimization

		
		private Revealer _temporaryRevealer;
		private PersonObject _actualConverter;

		private Vector3 _originalMapPointerPos;
		private Coroutine _lowFaithVoiceover;
		private GameObject _selectParticle;
		private GameObject _targetPointer;
		private OnMapObjectDescriptor _descriptor;
		private GameMechanicsParameters _gameMechanicsParameters;
		private GameMechanicsParameters.GameMechanics _gameMechanics;
		private GameMechanicsParameters.Distances _distances;
		private GameMechanicsParameters.TimePeriods _timePeriods;
		private PrefabsManager _prefabsManager;

		/// <summary>
		/// Lazy cache: the first read fetches the parameters from GameFlowController.i and keeps
		/// the reference. Distances, TimePeriods, GameMechanics, PrefabsManager and the other
		/// accessors below follow the same pattern.
		/// </summary>
		protected GameMechanicsParameters GameMechanicsParameters {
			get {
				if (_gameMechanicsParameters == null) {
					_gameMechanicsParameters = GameFlowController.i.GameMechanicsParameters;
				}

				return _gameMechanicsParameters;
			}
		} 

		protected GameMechanicsParameters.Distances Distances {
			get {
				if (_distances == null) {
					_distances = GameMechanicsParameters.distances;
				}

				return _distances;
			}
		} 

		protected GameMechanicsParameters.TimePeriods TimePeriods {
			get {
				if (_timePeriods == null) {
					_timePeriods = GameFlowController.i.GameMechanicsParameters.timePeriods;
				}

				return _timePeriods;
			}
		}

		protected GameMechanicsParameters.GameMechanics GameMechanics {
			get {
				if (_gameMechanics == null) {
					_gameMechanics = GameMechanicsParameters.gameMechanics;
				}

				return _gameMechanics;
			}
		}

		protected OnMapObjectDescriptors OnMapObjectDescriptors => PrefabsManager.onMapObjectDescriptors;

		protected PrefabsManager PrefabsManager {
			get {
				if (_prefabsManager == null) {
					_prefabsManager = GameFlowController.i.PrefabsManager;
				}

				return _prefabsManager;
			}
		} 
		
		
		private GameMechanicsParameters.EconomyParameters _economyParameters;

		protected GameMechanicsParameters.EconomyParameters EconomyParameters {
			get {
				if (_economyParameters == null) {
					_economyParameters = GameFlowController.i.GameMechanicsParameters.economyParameters;
				}

				return _economyParameters;
			}
		}
		
		private PersonManager _personManager;

		protected PersonManager PersonManager {
			get {
				if (_personManager == null) {
					_personManager = CGC.i.PersonManager;
				}

				return _personManager;
			}
		}

		private MapControler _mapControler;
		public MapControler MapControler {
			get {
				if (_mapControler == null) {
					_mapControler = CGC.i.MapControler;
				}

				return _mapControler;
			}
		}

		public MapObject MapObject {
			get => _mapObject;
			protected set => _mapObject = value;
		}

		internal TargetChooser TargetChooser => _mapObject.targetChooser;

		private GameObject _notificationCircle;
		private Collider _mainCollider;
		private PoolManager _poolManager;

		/// <summary>
		/// Assigning a non-null descriptor raises DescriptorInitialized; assigning null only clears
		/// it.
		/// </summary>
		public OnMapObjectDescriptor DescriptorOfThisObject {
			get => _descriptor;
			set {
				_descriptor = value;
				if (_descriptor != null) {
					DescriptorInitialized();
				}
			}
		}

		protected virtual void DescriptorInitialized() {
			OnDescriptorInitialized?.Invoke();
		}

		protected PoolManager PoolManager {
			get {
				if (_poolManager == null) {
					_poolManager = CGC.i.poolManager;
				}

				return _poolManager;
			}
		}

		private AchievementsAndLeaderboardsManager _achievements;

		public AchievementsAndLeaderboardsManager Achievements {
			get {
				if (_achievements == null) {
					_achievements = RentaTroManager.instance.achievements;
				}

				return _achievements;
			}
		}

		private Player _localPlayer;

		public Player LocalPlayer {
			get {
				if (_localPlayer == null) {
					_localPlayer = CGC.i.PlayersControler.localPlayer;
				}

				return _localPlayer;
			}
		}
		
		private ColorCoding.UI.BarsColors _barsColors;

		protected ColorCoding.UI.BarsColors BarsColors {
			get {
				if (_barsColors == null) {
					_barsColors = CGC.i.colorCoding.ui.barsColors;
				}

				return _barsColors;
			}
		}
		
		private ColorCoding.ColorsUsedInRuntime.PlayersColors _playersColors;

		protected ColorCoding.ColorsUsedInRuntime.PlayersColors PlayersColors {
			get {
				if (_playersColors == null) {
					_playersColors = CGC.i.colorCoding.runtimeColors.playersColors;
				}

				return _playersColors;
			}
		}

		private Camera _mainCamera;

		private Camera MainCamera {
			get {
				if (_mainCamera == null) {
					_mainCamera = CGC.i.mainCamera;
				}

				return _mainCamera;
			}
		}

		/// <summary>
		/// Returns the Photon view id. A missing view is logged with the object name before the
		/// view is read.
		/// </summary>
		public int netId {
			get {
				if (photonView == null) {
					Debug.LogError("BRAK photonview = name: " + name);
				}

				return photonView.viewID;
			}
		}

		/// <summary>
		/// Also pushes the faction to the revealer as a one-bit mask, so a revealer must exist when
		/// this is set.
		/// </summary>
		public int Faction {
			get => _faction;
			set {
				_faction = value;
				// The mask is 2 to the power of the faction; for example faction 2 becomes 4 and
				// faction 0 becomes 1.
				_fowRevealer.Faction = (FogOfWar.Players) Mathf.Pow(2, value);
			}
		}

		/// <summary>
		/// With fog of war off the getter always reports shown; the stored flag matters only when
		/// fog of war is on.
		/// </summary>
		internal bool IsShownForLocalPlayer {
			get => GameMechanics.FogOfWar == false || _isShownForLocalPlayer;
			set {
				_isShownForLocalPlayer = value;
				
				// Once shown, WasSeenOnce stays true; nothing here resets it.
				if (_isShownForLocalPlayer && !WasSeenOnce) {
					this.WasSeenOnce = true;
				}
				if (this.mapPointer != null) {
					if (_isShownForLocalPlayer) {
						this.mapPointer.MakeVisible();
					}
					else {
						this.mapPointer.MakeInvisible();
					}
				}

				// CustomOnBecameVisible fires only when the game has launched and the object is
				// also on screen; the IsVisible setter checks the same pair from its side.
				if (CGC.i.NetworkSceneLauncher.gameLaunched && value && IsVisible) {
					CustomOnBecameVisible();
				}
			}
		}

		private PlayersControler _playersController;
		/// <summary>
		/// Asks whether the local player's opponent currently has this object's position revealed.
		/// </summary>
		public bool IsShownForLocalPlayerOpponent => CGC.i.IsPositionRevealedByFaction(this.Position,
			PlayersController.LocalPlayerOponent);

		private PlayersControler PlayersController {
			get {
				if (_playersController == null) {
					_playersController = CGC.i.PlayersControler;
				}
				return _playersController;
			}
		}
		
		/// <summary>
		/// The setter stores the range divided by FogOfWar.PatchScale and the getter returns that
		/// scaled value. Example: setting 20 with a patch scale of 4 stores 5.
		/// </summary>
		public float VisionRange {
			get => _visionRange;
			set {
				_visionRange = value / FogOfWar.PatchScale;
				if (_fowRevealer != null) {
					_fowRevealer.VisionRange = value / FogOfWar.PatchScale;
				}
			}
		}

		public GameObject SelectParticle {
			get {
				if (_selectParticle == null) {
					CreateSelectParticle();
				}

				return _selectParticle;
			}
		}

		/// <summary>
		/// Objects with radius above 3 get the alternate select prefab; smaller ones get the
		/// standard one. Both are parented to this object.
		/// </summary>
		private void CreateSelectParticle() {
			if (radius > 3) {
				
				_selectParticle = Instantiate(PrefabsManager.objectsToCreateIfNeeded.personObjectPrefabs.selectedParticleAOAndWarMachine, transform);
			}
			else {
				_selectParticle = Instantiate(PrefabsManager.objectsToCreateIfNeeded.personObjectPrefabs.selectedParticle, transform);
			}
			
		}

		/// <summary>
		/// Besides the flag, registers the object with marquee selection when visible and removes
		/// it when not.
		/// </summary>
		public bool IsVisible {
			get => _isVisible;
			set {
				if (value) {
					// Destroyed corners are dropped first so no null transform reaches marquee
					// selection.
					this.ModelCorners.RemoveAll(x => x == null);
					// Without model corners the root transform stands in as the single selectable
					// point.
					if (this.ModelCorners.Count == 0) {
						CGC.i.marqueeSelection.FillAllUnits(this.transform);
					}
					else {
						foreach (var corner in ModelCorners) {
							CGC.i.marqueeSelection.FillAllUnits(corner.transform);
						}
					}

					if (CGC.i.NetworkSceneLauncher.gameLaunched && IsShownForLocalPlayer) {
						CustomOnBecameVisible();
					}
				}
				else {
					// Skipped entirely when no marquee selection exists.
					if (CGC.i.marqueeSelection != null) {
						this.ModelCorners.RemoveAll(x => x == null);
						if (this.ModelCorners.Count == 0) {
							CGC.i.marqueeSelection.RemoveFromAllUnits(this.transform);
						}
						else {
							foreach (var corner in ModelCorners) {
								CGC.i.marqueeSelection.RemoveFromAllUnits(corner.transform);
							}
						}
					}
				}
				
				// Assigned last, so CustomOnBecameVisible called above still reads the previous
				// IsVisible value.
				_isVisible = value;
			}
		}

		/// <summary>
		/// Instantiated as a child on first read if none is assigned.
		/// </summary>
		public GameObject TargetPointer {
			get {
				if (_targetPointer == null) {
					_targetPointer = Instantiate(PrefabsManager.Particles.targetPointer, transform);
				}

				return _targetPointer;
			}
			set => _targetPointer = value;
		}

		public bool WasSeenOnce {
			get => _wasSeenOnce;
			set => _wasSeenOnce = value;
		}

		private float _hpVisualised;
		
		/// <summary>
		/// Each write also stamps the time of the change.
		/// </summary>
		internal float HpVisualised {
			get => _hpVisualised;
			set {
				_lastTimeLostHp = CGC.time;
				_hpVisualised = value;
			}
		}

		private float _hpWhenStarted;
		/// <summary>
		/// Clamps to 0..MaxHp and does nothing unless the clamped value differs. Example: Hp 50,
		/// MaxHp 100, assigning 120 stores 100 and reports a change of +50.
		/// </summary>
		public virtual float Hp {
			get => _hp;
			set {
				var newValue = Mathf.Clamp(value, 0, MaxHp);
				if (System.Math.Abs(_hp - newValue) > float.Epsilon) {
					var oldValue = this._hp;
					_hp = newValue;
					var faithChange = _hp - oldValue;
					OnHealthChanged(faithChange);
					
					// The person panel is refreshed only when this object leads the local player's
					// selected squad.
					if (LocalPlayer.SelectedSquad.Dominant == this) {
						CGC.i.PersonPanelControl.SetBarsValues(this);
					}
				}
			}
		}

		/// <summary>
		/// Polls every 0.02 seconds for up to givenTime and ends early as soon as Hp differs from
		/// its value at the start; a givenTime of 1 allows at most 50 polls.
		/// </summary>
		internal IEnumerator HideHpBarInTime(float givenTime) {
			var timeCounter = 0f;
			_hpWhenStarted = Hp;
			while (timeCounter < givenTime) {
				yield return new WaitForSeconds(0.02f);
				timeCounter += 0.02f;
				if (Hp != _hpWhenStarted) {
					yield break;
				}
			}
		}

		public virtual bool IsProphet => false;

		/// <summary>
		/// Changing the maximum does not re-clamp Hp here; StatisticsChanged does that through
		/// HandleMaxHealthChanged.
		/// </summary>
		public virtual float MaxHp {
			get => _maxhp;
			set {
				_maxhp = value;
				if (LocalPlayer.SelectedSquad.Dominant == this) {
					CGC.i.PersonPanelControl.SetBarsValues(this);
				}
			}
		}


		public virtual List<string> PrimitiveFields => null;

		/// <summary>
		/// A null cult or one with an empty name is replaced by the neutral cult on read, so the
		/// getter does not return null.
		/// </summary>
		public virtual Cult Cult {
			get {
				if (_cult == null || _cult.cultName == String.Empty) {
					_cult = global::Cult.Cult.NeutralCult();
				}

				return _cult;
			}
			// Keeps Faction equal to the new cult's team colour and recolours the map pointer.
			set {
				_cult = value;
				if (_cult != null) {
					if (Faction != (int) _cult.player.Team.teamColor) {
						Faction = (int) _cult.player.Team.teamColor;
					}
				}

				SetMapPointer();
			}
		}

		internal virtual bool CanAttachResourcer => false;

		public virtual bool IsFlying {
			get => false;
			set { }
		}

		internal virtual int GetGatherResourcesPeopleCount() {
			return 0;
		}

		internal virtual bool CanStoreMoreResources => false;

		internal virtual string Name => name;

		
		/// <summary>
		/// Clamps to 0..MaxContainingFaith and raises the faith callback with the signed change
		/// only if the stored value moved.
		/// </summary>
		internal virtual int ContainingFaith {
			get => _containingFaith;
			set {
				int oldValue = _containingFaith;
				// Example: max 100, faith 90, assigning 130 stores 100 and reports +10; assigning
				// -5 stores 0.
				_containingFaith = Mathf.Clamp(value, 0, MaxContainingFaith);
				var faithChange = _containingFaith - oldValue;
				if (faithChange != 0) {
					OnFaithChanged(faithChange);

					if (LocalPlayer.SelectedSquad.Dominant == this) {
						CGC.i.PersonPanelControl.SetBarsValues(this);
					}
				}
			}
		}

		/// <summary>
		/// Example: 30 of a 120 maximum gives 25.
		/// </summary>
		internal float ContainingFaithPercent => 100f * ContainingFaith / MaxContainingFaith;

		internal bool HasFaith => ContainingFaith > 0;
		internal bool HasLackOfFaith => ContainingFaith < MaxContainingFaith;

		internal virtual int MaxContainingFaith => DescriptorOfThisObject.maxContainingFaith;

		public virtual bool IsNeutralCivilian => false;

		#region Skills

		private SkillRangeIndicator _rangeIndicator;
		/// <summary>
		/// Instantiated at first read by InitializeRangeIndicator.
		/// </summary>
		protected SkillRangeIndicator RangeIndicator {
			get {
				if (_rangeIndicator == null) {
					InitializeRangeIndicator();
				}

				return _rangeIndicator;
			}
		}

		internal BlastRadiusIndicator _blastRadiusIndicator;
		protected BlastRadiusIndicator BlastRadiusIndicator {
			get {
				if (_blastRadiusIndicator == null) {
					InitializeBlastRadiusIndicator();
				}
				return _blastRadiusIndicator;
			}
		}

		/// <summary>
		/// Spawns the indicator at the object's position as a child and tells it to show particles
		/// only for non-allied units with hidden identity.
		/// </summary>
		protected void InitializeRangeIndicator() {
			_rangeIndicator = Instantiate(PrefabsManager.objectsToCreateIfNeeded.skillRangeIndicator, Position, Quaternion.identity, transform);
			_rangeIndicator.shouldShowParticles = IsNonAllyHiddenIdentity;
		}

		private bool IsNonAllyHiddenIdentity(PersonObject unit) {
			return IsAllyTo(unit) == false && unit.HasHiddenIdentity;
		}

		/// <summary>
		/// The blast indicator is owned by this object so it can follow it.
		/// </summary>
		protected void InitializeBlastRadiusIndicator() {
			_blastRadiusIndicator = Instantiate(PrefabsManager.objectsToCreateIfNeeded.blastRadiusIndicator, transform.position, Quaternion.identity, transform);
			_blastRadiusIndicator.InitializeOwner(this);
		}

		#endregion Skills

		/// <summary>
		/// Descriptor gain factor, or 0 before a descriptor exists.
		/// </summary>
		public virtual float CurrentGain() {
			if (DescriptorOfThisObject != null) {
				return DescriptorOfThisObject.GainFactor;
			}

			return 0;
		}

		/// <summary>
		/// Descriptor threat factor, or 0 before a descriptor exists.
		/// </summary>
		public virtual float CurrentThreat(bool includeStaticUnits = true) {
			if (DescriptorOfThisObject == null) {
				return 0;
			}

			return DescriptorOfThisObject.ThreatFactor;
		}

		#region Target
		/// <summary>
		/// The base class stores no target; reads return null and writes are ignored unless a
		/// subclass overrides this.
		/// </summary>
		public virtual OnMapObject Target {
			get { return null; }
			set { }
		}

		internal bool DoesntHaveTarget => Target == null;

		internal bool HasTarget => Target != null;

		public bool OrderTargeting { get; protected set; } = false;

		public bool BlockAutoTargeting { get; protected set; }

		/// <summary>
		/// True only when no ordered target is active and auto targeting is not blocked.
		/// </summary>
		public bool AutoTargeting => OrderTargeting == false && BlockAutoTargeting == false;
		#endregion Target

		#region Actions

		internal virtual bool ShouldBeAutoTargeted {
			get => _shouldBeAutoTargeted;
			set => _shouldBeAutoTargeted = value;
		}

		private bool _shouldBeAutoTargeted = true;

		/// <summary>
		/// On first read creates an empty list and recalculates it, which replaces it when a
		/// descriptor exists.
		/// </summary>
		public List<ActionBase> MyActions {
			get {
				if (_myActions == null) {
					_myActions = new List<ActionBase>();
					RecalculateActions();
				}

				return _myActions;
			}
			set { _myActions = value; }
		}
		#endregion Actions

		public virtual bool CanBeSelected => true;

		internal PersonObject MyProphet => Cult.MyProphet;

		private string _savingID;

		/// <summary>
		/// Built once from the object name plus the truncated x and y of the position, then cached,
		/// so later movement does not change it. Example: "Temple" at (12.7, 0.3, 40) gives
		/// "Temple120".
		/// </summary>
		public virtual string SavingID {
			get {
				if (_savingID == null) {
					_savingID = $"{gameObject.name}{(int) Position.x}{(int) Position.y}";
				}

				return _savingID;
			}
			set => _savingID = value;
		}

		/// <summary>
		/// True if the descriptor lets this object fight, shoot or fight in an area.
		/// </summary>
		internal bool CanFight => CanIDo(Interaction.Interactions.Fight) || 
		                                  CanIDo(Interaction.Interactions.Shoot)
		                                  || CanIDo(Interaction.Interactions.AreaFight);
		internal bool IsGatheringResources => _mapObject.ActiveStrategy.IsGatheringResources;

		internal virtual bool IsUpgrading => false;

		public virtual bool IsHero => false;

		internal virtual bool IsFuriousAggressiveCivilian => false;

		public virtual bool IsStandingOutsideNavmesh => true;

		/// <summary>
		/// Uses a 0.1 margin, looser than IsDamaged, so both can be false at the same time.
		/// </summary>
		public bool HasFullHp => Math.Abs(Hp - MaxHp) < 0.1f;

		/// <summary>
		/// Shows at least 1 for both values; Hp 0 of MaxHp 200 reads "1 / 200".
		/// </summary>
		internal virtual string FirstBarText =>
			isDestroyable ? $"{Mathf.Max(Hp, 1)} / {Mathf.Max(MaxHp, 1)}" : string.Empty;


		internal virtual string SecondBarText => string.Empty;

		/// <summary>
		/// Example: Hp 0 with MaxHp 200 gives 1/200 = 0.005, so a destroyable object's bar never
		/// reaches zero; indestructible objects show a full bar.
		/// </summary>
		internal virtual float FirstBarValue =>
			isDestroyable ? Mathf.Max(Hp, 1) / ((float) Mathf.Max(MaxHp, 1)) : 1;


		/// <summary>
		/// Cast to float so integer division does not truncate; 30 of 120 gives 0.25.
		/// </summary>
		internal virtual float SecondBarValue => ContainingFaith / (float) MaxContainingFaith;

		internal virtual Color FirstBarColor => isDestroyable ? BarsColors.HealthColor(Cult) : BarsColors.grayed;
		internal virtual Color SecondBarColor => PlayersColors.CultColor(Cult);
			
		internal virtual Sprite Face => face;

		public virtual bool IsCombatUnit => false;

		public bool CanProtectHero { get; private set; }

		public virtual bool IsWalking {
			get => false;
			set { }
		}

		internal bool HasFowRevealer => _fowRevealer != null;

		public SpatialAwareness SpatialAwareness => _mapObject.spatialAwareness;

		#region Awake&Init

		/// <summary>
		/// Runs before Init and creates the MapObject first, because Init and most properties read
		/// it.
		/// </summary>
		protected virtual void Awake() {
			if (_mapObject == null) {
				_mapObject = new MapObject();
			}

			// Registers with the person manager at once; OnDestroy removes the object again.
			AddToOnMapObjectsList();
			
			mapPointer = GetComponent<MapPointer>();
			_mainCollider = GetComponent<Collider>();

			canBeFollowed = true;

			cooldownsList = new List<Cooldown>();
			if (mapPointer != null) {
				mapPointer.Set();
			}

			_borderIndicator = GetComponent<BorderIndicator>();
			
			// Only the first MeshRenderer found in the children gets the visibility checker, which
			// points back to this object.
			MeshRenderer meshRenderer = GetComponentInChildren<MeshRenderer>();
			if (meshRenderer != null) {
				var visibilityChecker = meshRenderer.gameObject.AddComponent<CheckIfVisible>();
				visibilityChecker.myObject = this;
			}
			
			// Init runs last, after components are cached and the map pointer is set.
			Init();
		}

		protected virtual void AddToOnMapObjectsList() {
			CGC.i.PersonManager.AddOnMapObject(this);
		}

		protected virtual void CreateAndInitializeBars() {
			
		}

		#endregion Awake&Init

		#region ObjectsPickingManage

		/// <summary>
		/// Drops destroyed colour-adjustable entries and caches the movement, targeting and
		/// awareness components into MapObject; missing components leave null entries.
		/// </summary>
		public virtual void Init() {
			colorAdjustableObjects.RemoveAll(x => x == null);
			_mapObject.movementCommander = GetComponent<MovementCommander>();
			_mapObject.targetChooser = GetComponent<TargetChooser>();
			_mapObject.spatialAwareness = GetComponent<SpatialAwareness>();
		}

		/// <summary>
		/// Finds the descriptor for this object; with none found, actions, interactions and flags
		/// keep their previous values.
		/// </summary>
		internal virtual void InitializeFromDescriptor() {
			DescriptorOfThisObject = OnMapObjectDescriptors.FindOnMapObjectDescriptor(this);
			if (DescriptorOfThisObject != null) {
				MyActions = DescriptorOfThisObject.GetAvailableActions(this);

				// The first entry of WhatCanIDo becomes the default interaction; CanConquer and
				// CanShoot are set only when the list is non-empty.
				_whatCanIDo = OnMapObjectDescriptors.personDescriptors.interactionsList(this,
					OnMapObjectDescriptor.InteractionListType.WhatCanIDo);
				if (_whatCanIDo != null) {
					if (_whatCanIDo.Count > 0) {
						defaultInteraction = Interaction.InteractionFactory(_whatCanIDo[0], this);
						CanConquer = _whatCanIDo.Contains(Interaction.Interactions.Conquer);
						CanShoot = _whatCanIDo.Contains(Interaction.Interactions.Shoot);
					}
				}

				IsMovable = DescriptorOfThisObject.isMovable;
				ShouldBeAutoTargeted = DescriptorOfThisObject.canBeAutoTargeted;
				showWorldDescription = DescriptorOfThisObject.showWorldDescription;
				CanProtectHero = DescriptorOfThisObject.canProtectHero;
				
				// Skips actions already present, so duplicates in the descriptor are added once.
				foreach (var possibleActions in DescriptorOfThisObject.whatTechnologyUnlocks) {
					if (!IsUnlockingTechnology(possibleActions)) {
						_whatTechnologyUnlocks.Add(possibleActions);
					}
				}
				
				// Called last so the face comes from the descriptor just assigned.
				SetFace(null);
			}
		}

		/// <summary>
		/// Convenience overload that checks the interaction's type.
		/// </summary>
		internal bool CanIDoThistToYou(OnMapObject target, Interaction activeInteraction) {
			return CanIDoThistToYou(target, activeInteraction.InteractionType);
		}
		/// <summary>
		/// Chooses which of the target's lists to consult by relation: ally, nonviolent or usable
		/// first, then neutral, then hostile. The interaction is allowed only if that list contains
		/// it; a null list or no matching relation returns false.
		/// </summary>
		internal bool CanIDoThistToYou(OnMapObject target, Interaction.Interactions activeInteraction) {
			if (IsAllyTo(target) || IsNonviolentTo(target) || IsUsableTo(target)) {
				List<Interaction.Interactions> whatAllyCanDoToMe =
					OnMapObjectDescriptors.personDescriptors.interactionsList(target,
						OnMapObjectDescriptor.InteractionListType.WhatAllyCanDoToMe);
				if (whatAllyCanDoToMe != null) {
					if (whatAllyCanDoToMe.Contains(activeInteraction)) {
						return true;
					}
				}
			}
			else if (IsNeutralTo(target)) {
				// Neutral targets are checked against the list that applies while the target
				// itself is neutral.
				List<Interaction.Interactions> whatNeutralCanDoToMe =
					OnMapObjectDescriptors.personDescriptors.interactionsList(
						target, OnMapObjectDescriptor.InteractionListType.WhatCanBeDoneToMeIfImNeutral);
				if (whatNeutralCanDoToMe != null) {
					if (whatNeutralCanDoToMe.Contains(activeInteraction)) {
						return true;
					}
				}
			}
			else if (IsHostileTo(target)) {
				List<Interaction.Interactions> whatEnemyCanDoToMe =
					OnMapObjectDescriptors.personDescriptors.interactionsList(
						target, OnMapObjectDescriptor.InteractionListType.WhatEnemyCanDoToMe);
				if (whatEnemyCanDoToMe != null) {
					if (whatEnemyCanDoToMe.Contains(activeInteraction)) {
						return true;
					}
				}
			}

			return false;
		}

		public virtual void TurnOffAllRenderers() { }

		/// <summary>
		/// Re-collects model corners on each enable, so corners added or removed while disabled are
		/// picked up.
		/// </summary>
		protected virtual void OnEnable() {
			this.ModelCorners = GetComponentsInChildren<ModelCorner>().ToList();
		}

		internal bool IsUnlockingTechnology(ActionBase.PossibleActions actionType) {
			return _whatTechnologyUnlocks.Contains(actionType);
		}

		#endregion ObjectPickingManage

		private Vector3 _lastFogOfWarPositionCheck = new Vector3(0,0,0);
		public virtual void CustomUpdate() {
		}

		/// <summary>
		/// Runs only with fog of war on, at least one renderer and a picked model. Renderers and
		/// lists are switched before IsShownForLocalPlayer is updated, so the setter's callbacks
		/// see the new render state.
		/// </summary>
		protected virtual void FogOfWarWork() {
			if (GameMechanics.FogOfWar && renderers.Count > 0 && _modelWasPicked) {
				this.ShouldBeShown = ShouldThisObjectBeShown();
				if (this.ShouldBeShown != this.IsShownForLocalPlayer) {
					OnVisibilityChangeBehaviour();
					IsShownForLocalPlayer = ShouldBeShown;
				}
			}
		}

		/// <summary>
		/// Raises the destroy event before leaving the person manager, so handlers can still find
		/// the object registered.
		/// </summary>
		private void OnDestroy() {
			OnDestroyEvent?.Invoke();
			CGC.i.PersonManager.RemoveOnMapObject(this);
		}

		/// <summary>
		/// Maps world x and z onto the 2D position; height is dropped.
		/// </summary>
		public Vector2 GetPosition() {
			return new Vector2(Position.x, Position.z);
		}

		/// <summary>
		/// Returns the first action of that type, or null when this object has none.
		/// </summary>
		public virtual ActionBase GetAction(ActionBase.PossibleActions type) {
			var actionBase = MyActions.FirstOrDefault(x => x.actionType == type);
			return actionBase;
		}

		/// <summary>
		/// Without a descriptor the current list is kept.
		/// </summary>
		public virtual void RecalculateActions() {
			if (DescriptorOfThisObject != null) {
				MyActions = DescriptorOfThisObject.GetAvailableActions(this);
			}
		}

		#region FogOfWar
		
		/// <summary>
		/// With a range already set it builds the revealer, first disabling fog of war for AI
		/// prophets in skirmish above Easy difficulty. Otherwise it only fills the range from
		/// person stats or the building descriptor and logs an error; that branch creates no
		/// revealer, so a later call is needed.
		/// </summary>
		public void InitializeFoWRevealerFromDescriptor() {
			if (VisionRange > 0.1f) {
				
				if (FoWSkirmishCheck()) {
					Cult.player.disabledFow = true;
				}
			
				ReplaceFowRevealer(VisionRange, DescriptorOfThisObject.canSeeThrewWalls);
			}
			else {
				if (this is PersonObject) {
					VisionRange = (this as PersonObject).personStats.VisualRange;
				}
				else if (this is Building &&
						 OnMapObjectDescriptors.buildingDescriptors.Find(this as Building) != null) {
					VisionRange = OnMapObjectDescriptors.buildingDescriptors.Find(this as Building)
						.fogOfWarVisualRange;
				}

				if (VisionRange > 0.1f) {
					Debug.LogError("Vision range was set hacky", gameObject);
				}
			}
		}

		/// <summary>
		/// True only for a prophet of an AI player in a skirmish whose difficulty is not Easy.
		/// </summary>
		private bool FoWSkirmishCheck() {
			return CGC.i.mapSettings.isSkirmish && IsProphet && Cult.player.IsControlledByAi &&
				   Cult.player.AiDifficulty.difficulty != ComputerPlayer.EDifficulty.Easy;
		}

		/// <summary>
		/// Exposed as an inspector button; removes the old revealer before registering a new one so
		/// only one stays registered.
		/// </summary>
		[Button(ButtonSizes.Large)]
		internal void ReplaceFowRevealer(float visionRange, bool canSeeThrewWalls) {
			RemoveFowRevealer();
			AddFowRevealer(visionRange, canSeeThrewWalls);
		}

		/// <summary>
		/// Restores the revealer's object reference before unregistering, since unregistration
		/// takes the game object. The field itself keeps the old revealer.
		/// </summary>
		internal void RemoveFowRevealer() {
			if (_fowRevealer != null) {
				if (_fowRevealer.RevealerObject == null) {
					_fowRevealer.RevealerObject = gameObject;
				}

				FogOfWar.UnRegisterRevealer(_fowRevealer, gameObject);
			}
		}

		/// <summary>
		/// Registers a revealer for this object's faction bitmask, passing 100 when it can see
		/// through walls and 8 otherwise.
		/// </summary>
		private void AddFowRevealer(float visionRange, bool canSeeThrewWalls) {
			_fowRevealer =
				new Revealer(visionRange, (FogOfWar.Players) Mathf.Pow(2, Faction), (canSeeThrewWalls ? 100 : 8), gameObject);
			FogOfWar.RegisterRevealer(_fowRevealer);
		}
		#endregion FogOfWar

		#region SomeoneIsAroundState

		/// <summary>
		/// Returns every person whose relation toward this object shares a flag with rel and who
		/// stands within distance, inclusive. The relation is asked from each person's side, not
		/// from this object's.
		/// </summary>
		public List<OnMapObject> getNerbyPeople(float distance, CultObject.CultRelation rel) {
			var listToRet = new List<OnMapObject>();

			foreach (var person in CGC.i.PersonManager.Persons) {
				if ((person.GetComponent<PersonObject>().GetRelation(this) & (rel)) != 0) {
					var dist = Vector3.Distance(this.Position, person.Position);
					if (dist <= distance) {
						listToRet.Add(person);
					}
				}
			}

			return listToRet;
		}
		#endregion

		#region VisibilityPresentator

		/// <summary>
		/// Starts the coroutine that reveals this object to the given faction for time seconds.
		/// </summary>
		public void ShowObjectForASecond(float time, int forFaction) {
			StartCoroutine(ShowingForAsec(time, forFaction));
		}

		/// <summary>
		/// Registers a temporary revealer for the faction's bitmask and forces the object shown.
		/// After the wait both are undone in the same order.
		/// </summary>
		IEnumerator ShowingForAsec(float time, int forFaction) {
			_temporaryRevealer = new Revealer(10, (FogOfWar.Players) Mathf.Pow(2, forFaction), 10, this.gameObject);
			FogOfWar.RegisterRevealer(_temporaryRevealer);
			this.ShowTheObjectNoMatterWhat = true;
			yield return new WaitForSeconds(time);
			FogOfWar.UnRegisterRevealer(_temporaryRevealer, this.gameObject);
			this.ShowTheObjectNoMatterWhat = false;
		}

		/// <summary>
		/// Forced display wins; objects of the revealing faction always show; everything else asks
		/// the fog of war for its cell.
		/// </summary>
		private bool ShouldThisObjectBeShown() {
			bool retVal = false;
			if (ShowTheObjectNoMatterWhat == true) {
				retVal = true;
			}
			else {
				if (this.Faction != FogOfWar.RevealFactionInt) {
					var sqrDistance = (_lastFogOfWarPositionCheck - Position).sqrMagnitude;
					// Reuses the cached cell while the object has moved less than sqrt(PatchScale²
					// - 10) since the last revealed check. Example: a patch scale of 4 gives a
					// threshold of 6, so moves under about 2.45 units reuse the cell.
					var sqrThreshold = FogOfWar.PatchScale * FogOfWar.PatchScale - 10f;
					if (sqrDistance < sqrThreshold) {
						retVal = FogOfWar.IsPositionRevealedByFactionRoughly(this.fogOfWarCoordinate,
							FogOfWar.RevealFactionInt);
					} else {
						retVal = FogOfWar.IsPositionRevealedByFactionRoughly(this.Position, FogOfWar.RevealFactionInt,
							ref this.fogOfWarCoordinate);
						// The reference position advances only on a revealed result, so a hidden
						// object takes the full check on every call.
						if (retVal) {
							_lastFogOfWarPositionCheck = Position;
						}
					}
				}
				else {
					retVal = true;
				}
			}

			return retVal;
		}

		#endregion VisibilityPresentator

		internal void AddToGlossary() {
			_onBeingSeen?.Invoke(this);
		}

		/// <summary>
		/// Renderers and images are always switched; the extra object lists are skipped while the
		/// object is inside a building.
		/// </summary>
		private void OnVisibilityChangeBehaviour() {
			AdjustRenderersAndImagesToFogOfWar();

			if (isInsideOfTheBuilding) {
				return;
			}
			
			// Hiding touches only TurnOffWhenInvisible and showing touches only TurnOnWhenVisible.
			if (ShouldBeShown == false) {
				for (int i = 0; i < TurnOffWhenInvisible.Count; i++) {
					if (TurnOffWhenInvisible[i] != null) {
						TurnOffWhenInvisible[i].SetActive(ShouldBeShown);
					}
				}
			}
			else {
				for (int i = 0; i < TurnOnWhenVisible.Count; i++) {
					if (TurnOnWhenVisible[i] != null) {
						TurnOnWhenVisible[i].SetActive(ShouldBeShown);
					}
				}
			}
		}

		/// <summary>
		/// Sets every tracked renderer and non-null image to the current ShouldBeShown value.
		/// </summary>
		protected void AdjustRenderersAndImagesToFogOfWar() {
			for (int i = 0; i < renderers.Count; i++) {
				renderers[i].enabled = ShouldBeShown;
			}

			foreach (UnityEngine.UI.Image image in _fogOfWarRelateImages) {
				if (image != null) {
					image.enabled = ShouldBeShown;
				}
			}
		}

		/// <summary>
		/// With fog of war on, the renderer first takes the current visibility. It joins the list
		/// only when its game object has no RendererDestructionNotificator yet, so the same
		/// renderer is not added twice.
		/// </summary>
		internal void AddToRenderers(Renderer rend, bool removeOnDisable = false) {
			if (GameMechanics.FogOfWar) {
				rend.enabled = ShouldBeShown;
			}

			if (rend != null &&
			    rend.transform.gameObject.GetComponent<RendererDestructionNotificator>() == null) {
				var notificator = rend.transform.gameObject.AddComponent<RendererDestructionNotificator>();
				notificator.parentObject = this;
				notificator.ren = rend;
				notificator.RemoveOnDisable = removeOnDisable;
				renderers.Add(rend);
			}
		}

		/// <summary>
		/// Removes every renderer found under the given object from the tracked list.
		/// </summary>
		internal void RemoveFromRenderers(GameObject objectToRemove) {
			var renderers = objectToRemove.GetComponentsInChildren<Renderer>();
			foreach (var renderer in renderers) {
				this.renderers.Remove(renderer);
			}
		}

		/// <summary>
		/// Array overload that applies the single-renderer rules to each entry.
		/// </summary>
		internal void AddToRenderers(Renderer[] rens, bool removeOnDisable = false) {
			foreach (Renderer rend in rens) {
				AddToRenderers(rend, removeOnDisable);
			}
		}

		public virtual bool IsProperTarget(OnMapObject proposedTarget) => true;

		#region Photon NetObjectSync

		/// <summary>
		/// Only non-master clients apply the cleared target.
		/// </summary>
		[PunRPC]
		protected void RpcSetTargetNull() {
			if (PhotonNetwork.isMasterClient == true) {
				return;
			}

			_settingTargetFromRpc = true;
			Target = null;
			_settingTargetFromRpc = false;
		}

		/// <summary>
		/// Resolves the target by Photon view id on non-master clients; an unknown id or this
		/// object itself clears the target instead.
		/// </summary>
		[PunRPC]
		protected void RpcSetTarget(int personId) {
			if (PhotonNetwork.isMasterClient == true) {
				return;
			}

			_settingTargetFromRpc = true;
			var targetView = PhotonView.Find(personId);
			var actualTarget = targetView != null ? targetView.gameObject : null;
			if (actualTarget != null && actualTarget != this.gameObject) {
				Target = actualTarget.GetComponent<OnMapObject>();
			}
			else {
				Target = null;
			}

			_settingTargetFromRpc = false;
		}
		#endregion Photon NetObjectSync

		#region Intercatction

		/// <summary>
		/// Picks the interaction this object should perform on obj. Null, self or dead targets get
		/// BlankInteraction.
		/// </summary>
		public Interaction.Interactions WhatShouldIDoToYou(OnMapObject obj) {
			if (obj == null || obj == this || obj.IsDead()) {
				return Interaction.Interactions.BlankInteraction;
			}

			var rel = GetRelation(obj);
			// Relation groups: 0 ally or usable, 1 neutral or nonviolent, 2 enemy or hostile; -1
			// when none of those flags is set.
			var whatRelShouldIHaveToWhatYouCanBeDone = -1;
			if ((rel & (CultObject.CultRelation.ALLY | CultObject.CultRelation.USABLE)) != 0) {
				whatRelShouldIHaveToWhatYouCanBeDone = 0;
			}
			else if ((rel & (CultObject.CultRelation.NEUTRAL | CultObject.CultRelation.NONVIOLENT)) != 0) {
				whatRelShouldIHaveToWhatYouCanBeDone = 1;
			}
			else if ((rel & (CultObject.CultRelation.ENEMY | CultObject.CultRelation.HOSTILE)) != 0) {
				whatRelShouldIHaveToWhatYouCanBeDone = 2;
			}

			var personObject = this as PersonObject;
			var personAsTarget = obj as PersonObject;
			// For persons the interaction comes from the descriptor matrix for the relation group,
			// then the adjustments below may change it.
			if (personObject != null) {
				//Normalnie możliwe interakcje. Trzeba je sprawdzić pod kątem blokad dodatkowych
				Interaction.Interactions chosenInteraction =
					OnMapObjectDescriptors.GetInteractionFromMatrix(this, obj, whatRelShouldIHaveToWhatYouCanBeDone);

				// Neutral target and fight or shoot: if the target may not be fought as neutral, a
				// prophet converts when possible and others do nothing; a prophet outside fight
				// mode also converts.
				if (whatRelShouldIHaveToWhatYouCanBeDone == 1 &&
				    (chosenInteraction == Interaction.Interactions.Fight ||
				     chosenInteraction == Interaction.Interactions.Shoot)) {
					if (!obj.CanFightAsNeutral(personObject)) {
						if (IsProphet && obj.CanBeConverted(Cult)) {
							chosenInteraction = Interaction.Interactions.Convert;
						}
						else {
							chosenInteraction = Interaction.Interactions.BlankInteraction;
						}
					}
					else if (IsInFightMode == false && IsProphet && obj.CanBeConverted(Cult)) {
						chosenInteraction = Interaction.Interactions.Convert;
					}
				}
				else if (IsInFightMode == false && IsProphet && obj.CanBeConverted(Cult)) {
					chosenInteraction = Interaction.Interactions.Convert;
				}

				// Convert needs enough faith and a target that accepts this cult; Conquer needs
				// only the latter.
				bool cantConvert = chosenInteraction == Interaction.Interactions.Convert &&
				                   (HasEnoughFaithToConvert(obj) == false || obj.CanBeingConverted(Cult) == false);
				bool cantConquer = chosenInteraction == Interaction.Interactions.Conquer &&
				                   obj.CanBeingConverted(Cult) == false;
				// A map-blocked interaction, a failed convert or conquer, or a target person with
				// hidden identity leads to BlankInteraction.
				if (CGC.i.mapSettings.IsInteractionBlocked(chosenInteraction) || cantConvert || cantConquer ||
				    personAsTarget != null && personAsTarget.HasHiddenIdentity) {
					// Exception: a prophet facing an enemy it cannot convert falls back to Shoot.
					if (whatRelShouldIHaveToWhatYouCanBeDone == 2 && IsProphet && cantConvert) {
						return Interaction.Interactions.Shoot;
					}

					return Interaction.Interactions.BlankInteraction;
				}

				return chosenInteraction;

			}

			//TUTAJ SA PANSTWA ROZNE BUILDINGI, ULEPSZENIA, DODATKI itp. ICH INTERACT TO SAME BLANKI
			{
				// Non-person objects fetch the target's list for the relation group and keep the
				// ally or enemy list in the cache fields.
				var whatCanBeDoneToMeList = new List<Interaction.Interactions>();
				if ((rel & (CultObject.CultRelation.ALLY | CultObject.CultRelation.USABLE)) != 0) {
					whatCanBeDoneToMeList = OnMapObjectDescriptors.personDescriptors.interactionsList(obj,
						OnMapObjectDescriptor.InteractionListType.WhatAllyCanDoToMe);
					_whatAllyCanDoToMe = whatCanBeDoneToMeList;
				}
				else if ((rel & (CultObject.CultRelation.NEUTRAL | CultObject.CultRelation.NONVIOLENT)) != 0) {
					whatCanBeDoneToMeList = OnMapObjectDescriptors.personDescriptors.interactionsList(obj,
						OnMapObjectDescriptor.InteractionListType.WhatCanBeDoneToMeIfImNeutral);
				}
				else if ((rel & (CultObject.CultRelation.ENEMY | CultObject.CultRelation.HOSTILE)) != 0) {
					whatCanBeDoneToMeList = OnMapObjectDescriptors.personDescriptors.interactionsList(obj,
						OnMapObjectDescriptor.InteractionListType.WhatEnemyCanDoToMe);
					_whatEnemyCanDoToMe = whatCanBeDoneToMeList;
				}

				Interaction chosenInteraction = null;

				if (this is PersonObject) {
					chosenInteraction = UnreachableCodeWhatAllyCanDoChosenInteraction(whatCanBeDoneToMeList, chosenInteraction);
				}

				// A null or map-blocked interaction yields BlankInteraction.
				if (chosenInteraction == null ||
				    CGC.i.mapSettings.IsInteractionBlocked(chosenInteraction.InteractionType)) {
					return Interaction.Interactions.BlankInteraction;
				}

				return chosenInteraction.InteractionType;
			}
		}

		internal virtual bool HasEnoughFaithToConvert(OnMapObject onMapObject = null) => false;
		
		internal virtual bool CanUseFaithToConvert() => false;
		
		/// <summary>
		/// Same cult: acceptable only while faith is below maximum. Another cult: acceptable only
		/// if no cult or that same cult is already converting.
		/// </summary>
		internal virtual bool CanBeingConverted(Cult newCult) {
			return newCult == Cult ? HasLackOfFaith : IsProperCultToConvert(newCult);
		}

		/// <summary>
		/// An insane object treats everyone but itself as enemy and hostile; otherwise the two
		/// cults' relation decides.
		/// </summary>
		public CultObject.CultRelation GetRelation(OnMapObject other) {
			if (IsInsane() && other != this) {
				return CultObject.CultRelation.ENEMY | CultObject.CultRelation.HOSTILE;
			}

			return Cult.cultObject.GetRelation(other.Cult.cultObject);
		}

		internal CultObject.CultRelation GetRelation(Cult other) {
			return Cult.cultObject.GetRelation(other.cultObject);
		}

		/// <summary>
		/// Walks the target's list in order and builds the first interaction that this object can
		/// also do; chosenInteraction is returned unchanged when nothing matches.
		/// </summary>
		private Interaction UnreachableCodeWhatAllyCanDoChosenInteraction(List<Interaction.Interactions> whatCanbeDoneToHim, Interaction chosenInteraction) {
			List<Interaction.Interactions> whatCanIDo;
			
			whatCanIDo = OnMapObjectDescriptors.personDescriptors.interactionsList(this,
				OnMapObjectDescriptor.InteractionListType.WhatCanIDo);

			for (int i = 0; i < whatCanbeDoneToHim.Count; i++) {
				if (whatCanIDo.Contains(whatCanbeDoneToHim[i])) {
					chosenInteraction = Interaction.InteractionFactory(whatCanbeDoneToHim[i], this);
					break;
				}
			}

			return chosenInteraction;
		}
		#endregion

		public Interaction ActiveInteraction => _mapObject.ActiveInteraction;

		public virtual List<PersonObject> attachedPeople => _attachedPeople;

		internal virtual Animator MainAnimator { get; set; }

		public virtual bool ShouldBeCountedToSquadCenter => false;
		
		/// <summary>
		/// Setting the position also moves the movement commander's reference point, keeping them
		/// in step.
		/// </summary>
		public Vector3 Position {
			get => transform.position;
			set {
				transform.position = value;
				_mapObject.MovementCommander.referencePoint = value;
			}
		}

		public Quaternion Rotation {
			get => transform.rotation;
			set => transform.rotation = value;
		}

		public Vector3 RotationEuler => transform.eulerAngles;

		/// <summary>
		/// Uses the model's centre transform when present, otherwise the model root's position.
		/// </summary>
		public virtual Vector3 CenterOfObject {
			get {
				if (_currentModel != null) {
					if (_currentModel.center != null) {
						return _currentModel.center.position;
					}
				}
				return model.transform.position;
			}
		}
		public bool IsShownForPlayer { get; set; }

		#region Attaching/deattaching
		internal virtual Vector3 PositionToResurrectProphet => this.Position;

		/// <summary>
		/// Adds without a duplicate check; CanAttach is the guard for callers.
		/// </summary>
		internal void AddToAttachedPeople(PersonObject person) {
			attachedPeople.Add(person);
		}

		internal virtual void RemoveFromAttachedPeople(PersonObject person) {
			attachedPeople.Remove(person);
		}

		#endregion Attaching/deattaching

		#region roundMenu
		#endregion roundMenu

		/// <summary>
		/// Logs an error and returns false before InitializeFromDescriptor has filled the list.
		/// </summary>
		public bool CanIDo(Interaction.Interactions givenInteraction) {
			if (_whatCanIDo != null) {
				return _whatCanIDo.Contains(givenInteraction);
			}

			Debug.LogError($"whatCanIDo == null (!)");
			return false;
		}

		/// <summary>
		/// Only for the local player's objects; the coroutine handle prevents overlapping triggers
		/// until the repeat wait ends.
		/// </summary>
		private void UseLowFaithVoiceOverIfNeeded() {
			if (Cult.player == CGC.i.PlayersControler.localPlayer) {
				if (this.ContainingFaith <=
				    GameMechanicsParameters.personStatistics.lowFaithVoiceoverTreshold && _lowFaithVoiceover == null) {
					_lowFaithVoiceover = StartCoroutine(LowFaithVoiceover());
				}
			}
		}

		protected virtual void SpawnFinishConvertingEffects() {
		}

		/// <summary>
		/// Ignores non-positive values and cults blocked by another converting cult; no converter
		/// is recorded.
		/// </summary>
		internal virtual void TryPassiveConvert(Cult newCult, int convertValue) {
			if (convertValue <= 0) {
				return;
			}
			if (IsProperCultToConvert(newCult) == false) {
				return;
			}
			ContinuesConvert(newCult, convertValue);
		}

		private bool IsProperCultToConvert(Cult newCult) {
			return ConvertingCult == null || ConvertingCult == newCult;
		}

		/// <summary>
		/// Applies one conversion step: a positive result only changes faith, a zero or negative
		/// one converts the object.
		/// </summary>
		protected virtual void ContinuesConvert(Cult newCult, int convertValue) {
			ConvertTimeStamp();
			
			int newFaithValue = CalculateNewFaithValue(newCult, convertValue);
			//converted by prayer
			if (newFaithValue > 0) {
				// Example: faith 10 and an enemy step of 8 with no resistance leaves 2 faith.
				ChangeContainingFaith(newFaithValue);
			}
			//converted one's soul
			else {
				// Example: faith 5 and an enemy step of 8 give -3, so the object switches cult
				// with 3 faith; exactly 0 switches with 0 faith.
				newFaithValue = (-newFaithValue);
				FinishConverting(newCult, newFaithValue, changeStrategy: true, visualizationAndAchievements: true);
				if (IsLocalPlayerFaction) {
					GrantFinishConvertingAchievement();
				}
			}
		}

		protected virtual void GrantFinishConvertingAchievement() {
		}

		private void ConvertTimeStamp() {
			lastTimeChangedConvertedValue = CGC.time;
		}

		/// <summary>
		/// The own cult adds the full value; another cult subtracts the resistance-reduced value.
		/// With a positive value the own-cult result is always positive, so prayer never triggers a
		/// cult change.
		/// </summary>
		private int CalculateNewFaithValue(Cult newCult, int convertValue) {
			int faithValueChange;
			//converted by prayer
			if (newCult == Cult) {
				faithValueChange = convertValue;
			}
			//converted one's soul
			else {
				var newConvertValue = CalculateConversionAfterResistance(convertValue);
				faithValueChange = (-1) * newConvertValue;
			}

			return ContainingFaith + faithValueChange;
		}

		/// <summary>
		/// Integer maths, clamped to 1..convertValue so every step removes at least 1. Example:
		/// value 10 with resistance 25 gives 10*75/100 = 7; resistance 100 gives 0, raised to 1.
		/// </summary>
		private int CalculateConversionAfterResistance(int convertValue) {
			var resistancePercent = 100 - ConversionResistance;
			var newConversionValue = convertValue * resistancePercent / 100;
			return Mathf.Clamp(newConversionValue, 1, convertValue);
		}

		private void ChangeContainingFaith(int newFaithValue) {
			ContainingFaith = newFaithValue;
		}

		/// <summary>
		/// Active conversion by a person: requires a positive value and a free or same converting
		/// cult, and returns whether the step was applied.
		/// </summary>
		internal virtual bool TryConvert(Cult newCult, int convertValue, PersonObject converter) {
			var shouldContinue = convertValue > 0 && IsProperCultToConvert(newCult);
			if (shouldContinue) {
				// Starting actions and OnConversionStarted run only for the first converter.
				if (ConvertingCult == null) {
					StartConverting(newCult);
					OnConversionStarted?.Invoke(newCult);
				}

				TryAddToConverters(converter);
				DuringConvertActions();
				ContinuesConvert(newCult, convertValue);
			}
			return shouldContinue;
		}
		
		protected virtual void StartConverting(Cult convertersCult) { }

		/// <summary>
		/// Each converter is added once and hooked so that changing its target removes it through
		/// RemoveConverter.
		/// </summary>
		private void TryAddToConverters(OnMapObject converter) {
			if (_converters.Contains(converter) == false) {
				_converters.Add(converter);
				converter.OnBeforeTargetChanged += RemoveConverter;
			}
		}

		protected virtual void DuringConvertActions() { }

		internal void StopConverting(PersonObject actingPersonObject) {
			RemoveConverter(actingPersonObject);
		}

		/// <summary>
		/// Unhooks the converter; when the last one leaves, ConversionStopped fires and
		/// ConvertingCult becomes free.
		/// </summary>
		private void RemoveConverter(OnMapObject converter) {
			_converters.Remove(converter);
			if (converter != null) {
				converter.OnBeforeTargetChanged -= RemoveConverter;
			}
			
			if (_converters.Count == 0) {
				ConversionStopped();
			}
		}

		protected virtual void ConversionStopped() {
			OnConversionStopped?.Invoke();
		}

		/// <summary>
		/// Converts at once unless another cult is converting; returns whether it did.
		/// </summary>
		internal virtual bool TryInstantConvert(Cult newCult) {
			var shouldContinue = IsProperCultToConvert(newCult);
			if (shouldContinue) {
				InstantConvert(newCult, changeStrategy: true, playParticles:true);
			}
			return shouldContinue;
		}
		
		/// <summary>
		/// Sets faith to the configured post-instant-conversion value before finishing.
		/// </summary>
		private void InstantConvert(Cult newCult, bool changeStrategy, bool playParticles) {
			ConvertTimeStamp();
		
			var newFaithValue = EconomyParameters.faithAfterInstantConvert;
			FinishConverting(newCult, newFaithValue, changeStrategy, playParticles);
		}

		/// <summary>
		/// Skips the converting-cult check that TryInstantConvert applies.
		/// </summary>
		internal virtual void ForceInstantConvert(Cult newCult, bool changeStrategyIfFinished = true, bool playEffects = false) {
			InstantConvert(newCult, changeStrategyIfFinished, playEffects);
		}

		internal virtual void ForceInstantConvertFromJob(Cult newCult, bool changeStrategyIfFinished = true, bool playEffects = false) {
			ForceInstantConvert(newCult, changeStrategyIfFinished, playEffects);
		}

		/// <summary>
		/// Order matters: Cult is set first, which syncs Faction and the pointer colour, then
		/// faith, the cult-changed event and the revealer update through ChangeFaction.
		/// </summary>
		protected virtual void FinishConverting(Cult newCult, int newFaithValue, bool changeStrategy, bool visualizationAndAchievements) {
			// Indicators are cancelled only for the local player's own selected objects.
			if (IsLocalPlayerFaction && LocalPlayer.SelectedSquad.Contains(this)) {
				CancelAllIndicators();
			}
			
			Cult = newCult;
			ContainingFaith = newFaithValue;
			CultChanged();
			ChangeFaction((int) newCult.player.Team.teamColor);

			Squad squad = LocalPlayer.SelectedSquad;
			if (squad != null) {
				if (squad.Contains(this) == false) {
					// Invoke calls by method name after 1.5 seconds, so renaming
					// DeactivateOnMouseOverParticle silently breaks this.
					Invoke("DeactivateOnMouseOverParticle", 1.5f);
				}
			}

			IncrementPlayerStats();
			// Destroyed entries are skipped rather than removed.
			for (int i = 0; i < colorAdjustableObjects.Count; i++) {
				if (colorAdjustableObjects[i] != null) {
					colorAdjustableObjects[i].ChangeObjectOnConvertFinish();
				}
			}

			SetFace();
			
			if (visualizationAndAchievements) {
				SpawnFinishConvertingEffects();
			}
		}

		protected virtual void IncrementPlayerStats() {
		}

		/// <summary>
		/// A person can attach only if not already attached.
		/// </summary>
		internal bool CanAttach(PersonObject onMapObject) {
			return IsObjectAttached(onMapObject) == false;
		}

		internal bool IsObjectAttached(OnMapObject onMapObject) {
			return attachedPeople.Contains(onMapObject);
		}
		
	
		public virtual void PickCorrectParticles() {
			
		}
		
		/// <summary>
		/// Selecting shows the border indicator; deselecting does not hide it here. The select
		/// particle follows the flag in both cases.
		/// </summary>
		public virtual void SetPicked(bool set) {

			isSelected = set;

			if (set) {
				ShowBorderIndicator();
			}
			SetSelectParticle(set);
		}

		private void ShowBorderIndicator() {
			if (_borderIndicator != null) {
				_borderIndicator.ShowIndicator(BorderIndicator.Type.Unit);
			}
		}

		internal virtual void SetSelectParticle(bool value) {}

		#region PhotonSyncing

		/// <summary>
		/// Reading must match the write order exactly: distance, hp, max hp, cult.
		/// </summary>
		public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {
			if (stream.isWriting) //declares who will send data, this prop will be filled only on clientie that is owner
			{
				stream.SendNext(closeToProphetDistance);
				stream.SendNext(_hp);
				stream.SendNext(_maxhp);
				stream.SendNext(Cult);
			}
			else {
				closeToProphetDistance = (float) stream.ReceiveNext();
				_hp = (float) stream.ReceiveNext();
				_maxhp = (float) stream.ReceiveNext();
				Cult cultFromSerializer = (Cult) stream.ReceiveNext();
				// A different cult from the owner converts locally without changing strategy and
				// without effects.
				if (Cult != cultFromSerializer) {
					ForceInstantConvert(cultFromSerializer, true);
				}
			}
		}

		#endregion PhotonSyncing

		/// <summary>
		/// Stamps the killer's hit time, bleeds, subtracts the gathered damage, alerts the owner's
		/// team and AI, then stamps the attack time.
		/// </summary>
		public virtual void doDamage(IAtackable attacker, bool notFromInteraction = true) {
			var killer = attacker.getKiller();
			if (killer != null) {
				killer.lastTimeHitTarget = CGC.time;
			}

			if (bloodManager == null) {
				bloodManager = Instantiate(PrefabsManager.objectsToCreateIfNeeded.personObjectPrefabs.bloodManager, transform);
				bloodManager.myObject = this;
			}

			// Blood effects play at most once every 2 seconds, however often the object is hit.
			if (CGC.time - _lastTimeBled > 2) {
				bloodManager.VisualizeBloodHit();
				bloodManager.VisualizeBloodFloor();
				_lastTimeBled = CGC.time;
			}

			Person personDamageMonitor = attacker as Person;
			// Only non-person objects add the attacker's damage here; for a PersonObject the
			// subtraction uses whatever _currentlyDamageDone already holds.
			if ((this is PersonObject) == false) {
				_currentlyDamageDone += attacker.getDmg();
			}

			// Goes through the Hp setter, so the result is clamped at 0 and health listeners hear
			// the change.
			Hp -= _currentlyDamageDone;

			if (this.Cult.IsLocalPlayerTeam) {
				if (_borderIndicator != null) {
					_borderIndicator.ShowIndicator(BorderIndicator.Type.Danger);
				}
				// The notification circle is reused while it is still active, so repeated hits do
				// not stack circles.
				if (mapPointer != null && mapPointer.transform != null) {
					//jak bijemy ponownie raz byl pokazany tylko ten samo co jest to nie trzeba puszczac nowego
					if (_notificationCircle == null || !_notificationCircle.activeSelf) {
						_notificationCircle = CGC.i.uiController.ShowNotificationCircle(mapPointer.Position);
					}
				}
				else {
					Debug.LogError("Brakuje mappointera");
				}

				// Voice warnings play only for a known killer when the object is not visible, with
				// a separate line for an HQ.
				if (killer != null && IsVisible == false) {
					if (GetComponent<HQ>() != null) {
						AudioController.AudioVoBaseUnderAttack();
					}
					else {
						AudioController.AudioVoUnitsUnderAttack();
					}
				}
			}

			// Tells an AI owner where the danger is and when it came.
			ComputerPlayer computerPlayer = Cult.player as ComputerPlayer;
			if (computerPlayer != null && killer != null) {
				computerPlayer.mostEndangeredPosition = killer.Position;
				computerPlayer.lastTimeAttacked = Time.timeSinceLevelLoad;
			}

			LastTimeBeingAttacked = Time.timeSinceLevelLoad;
			
			// Reset so the next hit starts from zero.
			_currentlyDamageDone = 0;

			// DamageVisualisation runs only when the object is off screen; its base version calls
			// Die once Hp falls below 0.5. The attacker person comes from the Person's pObj or
			// from a direct cast.
			if (IsVisibleOnScreen() == false) {
				PersonObject personAttacker = personDamageMonitor == null ? null : personDamageMonitor.pObj;
				if (personAttacker == null) {
					OnMapObject objAttacker = attacker as OnMapObject;
					personAttacker = objAttacker as PersonObject;
				}

				DamageVisualisation(personAttacker);
			}
		}

		/// <summary>
		/// Non-master clients mark the death as network-driven before calling Die, so code reached
		/// from Die can tell.
		/// </summary>
		[PunRPC]
		protected void Rpcdie() {
			if (!PhotonNetwork.isMasterClient) {
				diedByRpc = true;
				Die();
			}
		}

		/// <summary>
		/// Raises the death callback first, then removes the model corners from marquee selection.
		/// </summary>
		public virtual void Die() {
			OnDeath();
			RemoveCornersFromMarqueeSelection();
		}

		/// <summary>
		/// Purges nulls in marquee selection, then removes each remaining corner of this object.
		/// </summary>
		private void RemoveCornersFromMarqueeSelection() {
			MarqueeSelection marqueeSelection = CGC.i.marqueeSelection;
			if (marqueeSelection != null) {
				marqueeSelection.RemoveAllNulls();
				foreach (ModelCorner modelCorner in ModelCorners) {
					if (modelCorner != null) {
						marqueeSelection.RemoveFromAllUnits(modelCorner.transform);
					}
				}
			}
		}

		internal virtual bool IsPeaceful() {
			return true;
		}

		#region Cooldowns

		/// <summary>
		/// Returns false when this object lacks the action, even if a cooldown for that type
		/// exists.
		/// </summary>
		public bool hasCoolDownOnActionOfType(ActionBase.PossibleActions actionType) {
			var actionBase = MyActions.Find(x => x.actionType == actionType); 
			if (actionBase != null) {
				return cooldownsList.Find(x => x.forAction.actionType == actionType) != null;
			}
			else {
				return false;
			}
		}

		/// <summary>
		/// Iterates backwards because RemoveCooldown deletes from the list during the loop.
		/// </summary>
		public void Cooldowns() {
			for (var i = cooldownsList.Count - 1; i >= 0; i--) {
				var cooldown = cooldownsList[i];
				if (cooldown.actionActivated) {
					// Each activated cooldown first counts down its delay; only after that reaches
					// zero does timeLeft count down.
					if (cooldown.timeToCooldown > 0) {
						cooldown.timeToCooldown -= Time.deltaTime;
					} else {
						cooldown.timeLeft -= Time.deltaTime;
						// Removed once timeLeft is at or below float.Epsilon.
						if (cooldown.timeLeft <= float.Epsilon) {
							RemoveCooldown(cooldown);
						}
					}
				}
			}
		}

		#endregion Cooldowns
		internal virtual void ActivateOnMouseOverParticle() {
			_isOutlineOn = true;
		}
		internal virtual void DeactivateOnMouseOverParticle() {
			_isOutlineOn = false;
		}

		/// <summary>
		/// Every key is prefixed with SavingID, so Load must see the same SavingID that Save used.
		/// </summary>
		public virtual void Save(ES3File writer) {
			writer.Save($"{SavingID}name", name);
			writer.Save($"{SavingID}playerID", Cult.player.playerId);
			writer.Save($"{SavingID}Level", (int) Level);
		}

		/// <summary>
		/// The stored player id indexes PlayersControler.players directly, so player order must
		/// match the saved game.
		/// </summary>
		public virtual void Load(ES3File reader) {
			var playerID = reader.Load<int>($"{SavingID}playerID");
			// Converts without changing strategy or playing effects.
			ForceInstantConvert(CGC.i.PlayersControler.players[playerID].Cult, false);
			// SetLevel also fires the level-up callbacks.
			SetLevel((ELevel) reader.Load<int>($"{SavingID}Level"));
		}

		#region Cult targeting
		/// <summary>
		/// Czy możemy zaatakować daną jednostkę, skoro patrzymy na nią pod kątem nowego celu do ataku?
		/// </summary>
		/// <returns>The hostile to.</returns>
		/// <param name="newtarget">Newtarget.</param>
		public bool IsHostileTo(OnMapObject newtarget) {
			// Each relation helper masks GetRelation with one CultRelation flag. The flags
			// combine, so one pair can be both ENEMY and HOSTILE, as GetRelation returns for an
			// insane object.
			return (GetRelation(newtarget) & CultObject.CultRelation.HOSTILE) != 0;
		}

		public bool IsHostileTo(Cult otherCult) {
			return (GetRelation(otherCult) & CultObject.CultRelation.HOSTILE) != 0;
		}

		public bool IsNeutralTo(OnMapObject newtarget) {
			return (GetRelation(newtarget) & CultObject.CultRelation.NEUTRAL) != 0;
		}

		public bool IsNeutralTo(Cult newtarget) {
			return (GetRelation(newtarget) & CultObject.CultRelation.NEUTRAL) != 0;
		}

		/// <summary>
		/// Czy możemy uratować bądź przejąć daną jednostkę, skoro patrzymy na nią pod kątem nowego celu do ataku?
		/// </summary>
		/// <returns>The allied to.</returns>
		/// <param name="newtarget">Newtarget.</param>
		public bool IsAllyTo(OnMapObject newtarget) {
			return (GetRelation(newtarget) & CultObject.CultRelation.ALLY) != 0;
		}

		public bool IsAllyTo(Cult otherCult) {
			return (GetRelation(otherCult) & CultObject.CultRelation.ALLY) != 0;
		}

		/// <summary>
		/// Czy możemy zaatakować daną jednostkę, skoro patrzymy na nią pod kątem nowego celu do ataku?
		/// </summary>
		/// <param name="newtarget">Newtarget.</param>
		public bool IsEnemyTo(OnMapObject newtarget) {
			return (GetRelation(newtarget) & CultObject.CultRelation.ENEMY) != 0;
		}

		public bool IsNonviolentTo(OnMapObject newtarget) {
			return (GetRelation(newtarget) & CultObject.CultRelation.NONVIOLENT) != 0;
		}

		/// <summary>
		/// Czy obiekt może używać tej interakcji.
		/// </summary>
		/// <param name="newtarget">Newtarget.</param>
		public bool IsUsableTo(OnMapObject newtarget) {
			return (GetRelation(newtarget) & CultObject.CultRelation.USABLE) != 0;
		}

		public bool IsSameTo(OnMapObject newtarget) {
			return (GetRelation(newtarget) & CultObject.CultRelation.SAME) != 0;
		}

		#endregion Cult targeting
		/// <summary>
		/// Uses DEFAULT_DESPAWN_TIME with the given offset and the default rotation.
		/// </summary>
		protected GameObject SpawnInPositionAndLaterDespawn(GameObject prefab, Vector3 offset) {
			return SpawnInPositionAndLaterDespawn(prefab, DEFAULT_DESPAWN_TIME, offset);
		}
		
		/// <summary>
		/// Spawns through the pool at the offset position for this cult's player and despawns after
		/// the given seconds.
		/// </summary>
		protected GameObject SpawnInPositionAndLaterDespawn(GameObject prefab, float despawnAfterTime = 5,
			Vector3 offset = default(Vector3), Quaternion rotation = default(Quaternion)) {
			Vector3 positionWithOffset = Position + offset;
			var spawnAndDespawnAfter = PoolManager.SpawnAndDespawnAfter(prefab, positionWithOffset, this.Cult.player, despawnAfterTime, rotation);
			return spawnAndDespawnAfter;
		}

		public virtual bool IsInsane() {
			return false;
		}

		/// <summary>
		/// Insane or control-blocked objects ignore forced move orders.
		/// </summary>
		public bool IsControlable() {
			return this.IsInsane() == false && this.controlIsBlocked == false;
		}

		/// <summary>
		/// A movable fighter that is not gathering, upgrading or a civilian near HQ.
		/// </summary>
		internal bool IsAttackingUnit => CanFight && IsGatheringResources == false && IsMovable
		                                 && IsUpgrading == false && IsCivilinaNearHQ == false;
		public virtual bool IsCivilinaNearHQ => false;

		public abstract void Earn(PersonObject pObj);

		public abstract void Pray(PersonObject pObj);

		public abstract bool IsDead();


		#region Modifiers

		#endregion Modifiers

		internal virtual bool CanGatherResources(PersonObject personPObj) {
			return false;
		}

		internal virtual bool IsObjectGathering(OnMapObject onMapObject) {
			return false;
		}

		internal virtual void RemoveFromGatherers(PersonObject personObject) {
			
		}

		private void OnHealthChanged(float healthChange) {
			_onHealthChanged?.Invoke(healthChange);
		}

		protected void OnFaithChanged(float faithChange) {
			_onFaithChanged?.Invoke(faithChange);
		}

		/// <summary>
		/// Returns a closure that removes exactly this handler; callers keep it to unsubscribe.
		/// </summary>
		public Action RegisterOnHoverEnter(Action onHoverEnter) {
			this._onHoverEnter += onHoverEnter;
			return () => { _onHoverEnter -= onHoverEnter; };
		}
		
		public Action RegisterOnHover(Action onHover) {
			this._onHover += onHover;
			return () => { _onHover -= onHover; };
		}

		public Action RegisterOnHoverExit(Action onHoverExit) {
			this._onHoverExit += onHoverExit;
			return () => { this._onHoverExit -= onHoverExit; };
		}
		
		public Action RegisterOnSelect(Action<OnMapObject> onSelect) {
			this._onSelected += onSelect;
			return () => { this._onSelected -= onSelect; };
		}

		public Action RegisterOnDeselect(Action<OnMapObject> onDeselect) {
			this._onDeselected += onDeselect;
			return () => { this._onDeselected -= onDeselect; };
		}

		internal Action RegisterOnLevelUp(Action<OnMapObject> onLevelUp) {
			this._onLevelUp += onLevelUp;
			return () => { this._onLevelUp -= onLevelUp; };
		}

		public void UnregisterOnLevelUp(Action<OnMapObject> onLevelUp) {
			this._onLevelUp -= onLevelUp;
		}

		/// <summary>
		/// Fires the level-up callbacks even when the new level equals the old one.
		/// </summary>
		internal virtual void SetLevel(ELevel newLevel) {
			Level = newLevel;
			LevelUp();
		}

		private void LevelUp() {
			_onLevelUp?.Invoke(this);
		}

		internal virtual void VisualizeOnHitParticle(Vector3 attackerPosition,  GameObject onHitParticleNormal, 
			GameObject onHitParticleRobotic) {
			if (_currentModel !=  null) {
				_currentModel.SpawnOnHitParticle(attackerPosition, onHitParticleRobotic);
			}
		}

		/// <summary>
		/// Without a model, the object's own transform serves as the hit point.
		/// </summary>
		internal ModelInfoHitPoint GetClosestHitPoint(Vector3 attackerPosition) {
			if (_currentModel != null) {
				return _currentModel.GetClosestHitTransform(attackerPosition);
			}
			return new ModelInfoHitPoint(transform);
		}

		/// <summary>
		/// True only when Hp is more than 0.01 below MaxHp.
		/// </summary>
		internal bool IsDamaged() => this.Hp + COMPARING_HP_TOLERANCE < this.MaxHp;

		internal virtual void Detonate() {
		}

		/// <summary>
		/// Uses the configured blast radius colour.
		/// </summary>
		protected float SetBlastRadiusIndicator(float size) {
			float indicatorSize = SetBlastRadiusIndicator(size, GameMechanicsParameters.colors.skillIndicators.blastRadiusIndicator);
			return indicatorSize;
		}

		/// <summary>
		/// Reading BlastRadiusIndicator creates it if needed; returns the size the indicator
		/// reports.
		/// </summary>
		protected float SetBlastRadiusIndicator(float size, Color color) {
			BlastRadiusIndicator.gameObject.SetActive(true);
			var indicatorSize = BlastRadiusIndicator.SetIndicatorSize(size, size);
			BlastRadiusIndicator.SetColor(color);
			return indicatorSize;
		}

		protected void SetRangeIndicator(float size, Color color) {
			RangeIndicator.gameObject.SetActive(true);
			RangeIndicator.SetIndicatorSize(size, size);
			RangeIndicator.SetColor(color);
		}

		protected void DisableRangeIndicator() {
			// Unity's object truth test skips missing or destroyed indicators, so hiding never
			// creates one.
			if (_rangeIndicator) {
				RangeIndicator.gameObject.SetActive(false);
			}
		}

		protected void DisableBlastRadiusIndicator() {
			if (_blastRadiusIndicator) {
				BlastRadiusIndicator.gameObject.SetActive(false);
			}
		}

		internal virtual bool TryToSetGainResourcesStrategy() {
			return false;
		}

		#region Faith

		/// <summary>
		/// Returns the faith that did not fit. Example: max 100, faith 90, add 20 stores 100 and
		/// returns 10; a negative amount below zero returns 0.
		/// </summary>
		internal int ForceAddFaith(int amount) {
			int expectedFaith = ContainingFaith + amount;
			ContainingFaith += amount;
			return Mathf.Max(0, expectedFaith - ContainingFaith);
		}

		/// <summary>
		/// Caps faith at half the maximum, rounded up, and returns the excess. Example: max 101
		/// gives a cap of 51; faith 40 plus 20 stores 51 and returns 9.
		/// </summary>
		public int ForceAddHalfFaith(int amount) {
			int expectedFaith = ContainingFaith + amount;
			int halfOfMaxFaith = Mathf.CeilToInt(MaxContainingFaith * 0.5f);
			ContainingFaith = Mathf.Min(expectedFaith, halfOfMaxFaith);
			return expectedFaith - ContainingFaith;
		}

		/// <summary>
		/// Returns the shortfall. Example: faith 30, use 50 stores 0 and returns 20.
		/// </summary>
		internal int ForceUseFaith(int amount) {
			int newFaithValue = ContainingFaith - amount;
			ContainingFaith = newFaithValue;
			return Mathf.Max(0, -newFaithValue);
		}

		#endregion Faith

		#region InteractionRanges

		/// <summary>
		/// The active interaction's activation distance plus this object's radius.
		/// </summary>
		protected float InteractionActivationRange() {
			return MapObject.ActiveInteraction.ActivationDistance + radius;
		}

		internal float InteractionActivationRange(OnMapObject target) {
			return InteractionActivationRange() + target.radius;
		}

		internal float SqrInteractionActivationRange(OnMapObject target) {
			// Example: activation 2, own radius 0.5, target radius 1 gives 3.5 and a squared range
			// of 12.25.
			return InteractionActivationRange(target) * InteractionActivationRange(target);
		}

		/// <summary>
		/// Adds the configured extra distance so an interaction does not flip on and off at the
		/// edge.
		/// </summary>
		internal float InteractionDeactivationRange(OnMapObject target) {
			return InteractionActivationRange(target) + GameFlowController.i.GameMechanicsParameters.distances.additionalInteractionDeactivationDistance;
		}

		#endregion InteractionRanges

		internal virtual void StopHealing(PersonObject healer) {
		}

		internal virtual void StopBeingConverted(PersonObject converter) {
		}

		internal virtual bool ShouldCleanAfterDeath() {
			return true;
		}

		/// <summary>
		/// Registers the images for fog-of-war switching; with fog of war off they are enabled at
		/// once, since FogOfWarWork will never switch them.
		/// </summary>
		protected void AddChildrenImagesToFogOfWar(Component unitBars) {
			var images = unitBars.GetComponentsInChildren<UnityEngine.UI.Image>();
			if (GameMechanics.FogOfWar == false) {
				foreach (var image in images) {
					image.enabled = true;
				}
			}

			_fogOfWarRelateImages.AddRange(images);
		}

		public bool CheckBelieversLimit() {
			return Cult.CheckBelieversLimit();
		}

		protected void InvokeResurrectEvent() {
			OnResurrect?.Invoke();
		}
		
		#region BarExtensions
		
		/// <summary>
		/// Viewport position must lie strictly inside 0..1 on both axes; the edges count as off
		/// screen.
		/// </summary>
		internal bool IsVisibleOnScreen() {
			bool isOnScreen = false;
			var unitPosInScreenCoordinates = MainCamera.WorldToViewportPoint(this.Position);
			if (unitPosInScreenCoordinates.x > 0.0f && unitPosInScreenCoordinates.x < 1.0f &&
			    unitPosInScreenCoordinates.y > 0.0f && unitPosInScreenCoordinates.y < 1.0f) {
				isOnScreen = true;
			}

			return isOnScreen;
		}

		internal void ShowSelection() {
			SetSelectParticle(true);
		}

		internal void HideSelection() {
			SetSelectParticle(false);
		}

		/// <summary>
		/// Requires faith after paying to stay at or above the minimum limit plus the player's
		/// buffer share of max faith. Example: max 200, buffer 10 gives 20; with minimum 5 and
		/// faith 100, cost 70 leaves 30 ≥ 25, true, but cost 80 leaves 20, false.
		/// </summary>
		internal virtual bool CanUseFaith(int faithCost) {
			var bufferPercents = MaxContainingFaith * Cult.player.SkillUseFaithBufferPercent / 100;
			return ContainingFaith - faithCost >= EconomyParameters.minLimitForUsingFaith + bufferPercents;
		}

		internal virtual bool CanBeConverted(Cult newCult) {
			return false;
		}

		/// <summary>
		/// Base version only kills objects whose Hp dropped below 0.5 and that are not already
		/// dead.
		/// </summary>
		internal virtual void DamageVisualisation(PersonObject killer = null) {
			if (Hp < 0.5f  && IsDead() == false) {
				Die();
			}
		}
		#endregion BarExtensions

		public void StateChanged() {
			OnStateChanged?.Invoke(this);
		}

		protected void BeforeTargetChanged() {
			OnBeforeTargetChanged?.Invoke(this);
		}

		internal bool IsOrderedTarget(OnMapObject target) {
			return OrderTargeting && Target == target;
		}

		/// <summary>
		/// Drops the target and ordered targeting; if the active interaction does not switch
		/// strategy, a new target is picked.
		/// </summary>
		internal void RefreshStrategyAndReTarget() {
			ResetTarget();
			if (ActiveInteraction.TryChangeStrategyAfterResetTarget() == false) {
				TargetChooser.PickTarget();
			}
		}

		/// <summary>
		/// Clears the order flag before the target so the cleared target does not count as ordered.
		/// </summary>
		internal void ResetTarget() {
			StopOrderTargeting();
			Target = null;
		}

		internal void StopOrderTargeting() {
			OrderTargeting = false;
		}

		/// <summary>
		/// Same as RefreshStrategyAndReTarget without the strategy check.
		/// </summary>
		internal void ReTarget() {
			ResetTarget();
			TargetChooser.PickTarget();
		}

		#region StatisticsChange
		public void RegisterOnStatisticsChanged(Action<OnMapObject> onStatisticsChanged) {
			this._onStatisticsChanged += onStatisticsChanged;
		}
		
		public void UnRegisterOnStatisticsChanged(Action<OnMapObject> onStatisticsChanged) {
			this._onStatisticsChanged -= onStatisticsChanged;
		}

		/// <summary>
		/// Adjusts health and faith for the new maxima before notifying listeners, so they see
		/// final values.
		/// </summary>
		internal void StatisticsChanged(float? oldMaxHp = null, int? oldMaxFaith = null) {
			HandleMaxHpAndFaithChange(oldMaxHp, oldMaxFaith);
			
			_onStatisticsChanged?.Invoke(this);

			if (LocalPlayer.SelectedSquad.Dominant == this) {
				CGC.i.PersonPanelControl.SetBarsValues(this);
			}
		}

		private void HandleMaxHpAndFaithChange(float? oldMaxHp, int? oldMaxFaith) {
			HandleMaxHealthChanged(oldMaxHp);
			HandleMaxFaithChanged(oldMaxFaith);
		}

		/// <summary>
		/// A raised maximum adds the gain to current health; a lowered one only re-clamps through
		/// the Hp setter. Example: max 100 to 120 with Hp 80 gives 100; max 100 to 80 with Hp 90
		/// gives 80.
		/// </summary>
		private void HandleMaxHealthChanged(float? oldMaxHp = null) {
			float newHPValue = Hp;
			if (oldMaxHp != null) {
				if (oldMaxHp != null && MaxHp > oldMaxHp) {
					newHPValue += MaxHp - oldMaxHp.Value;
				}
			}
			
			Hp = newHPValue;
		}
		
		/// <summary>
		/// Same rule for faith: a raised maximum adds the difference, a lowered one is clamped by
		/// the setter.
		/// </summary>
		private void HandleMaxFaithChanged(int? oldMaxFaith = null) {
			int newFaithValue = ContainingFaith;
			if (oldMaxFaith != null) {
				if (oldMaxFaith != null && MaxContainingFaith > oldMaxFaith) {
					newFaithValue += MaxContainingFaith - oldMaxFaith.Value;
				}
			}
			
			this.ContainingFaith = newFaithValue;
		}
		#endregion StatisticsChange

		internal virtual bool CanFightAsNeutral(PersonObject target) {
			return true;
		}
		
		#region Cooldowns

		internal void AddCooldown(Cooldown newCooldown) {
			cooldownsList.Add(newCooldown);
		}
		
		/// <summary>
		/// Clears the action's cooldown flag and resets its button before removing the entry and
		/// raising the finished callback.
		/// </summary>
		internal void RemoveCooldown(Cooldown cooldown) {
			cooldown.forAction.IsOnCooldown = false;
			var cooldownButton = cooldown.button;
			if (cooldownButton != null) {
				cooldownButton.ResetCooldown();
			}

			cooldownsList.Remove(cooldown);
			_onCooldownFinished?.Invoke();
		}

		#endregion Cooldowns
		
		#region Kill
		public virtual void Kill(PersonObject personObject) {
			Die();
		}
		#endregion Kill
		
		#region OnCooldownFinished

		private UnityEngine.Events.UnityAction _onCooldownFinished;

		internal void RegisterOnCooldownFinished(UnityEngine.Events.UnityAction onCooldownFinished) {
			this._onCooldownFinished += onCooldownFinished;
		}

		internal void UnRegisterOnCooldownFinished(UnityEngine.Events.UnityAction onCooldownFinished) {
			this._onCooldownFinished -= onCooldownFinished;
		}

		#endregion OnCooldownFinished

		/// <summary>
		/// Writes health directly, skipping the clamp, the change callback and the panel refresh.
		/// </summary>
		internal void HackyChangeHp(float setTo) {
			_hp = setTo;
		}

		/// <summary>
		/// True as soon as any observation passes the validator for this game object; an empty list
		/// gives false.
		/// </summary>
		public bool HasValidObservation(IList<OnMapObjectObservation> observations, Func<GameObject, OnMapObjectObservation, bool> validator) {
			foreach (var observation in observations) {
				if (validator(this.gameObject, observation)) {
					return true;
				}
			}

			return false;
		}

		#region Promotion

		internal void PromotionCancelled() {
			this.onPromotionCancelled?.Invoke(this);
		}

		internal void RegisterOnPromoted(Action<OnMapObject> onPromoted) {
			_onPromoted += onPromoted;
		}

		internal void UnregisterOnPromoted(Action<OnMapObject> onPromoted) {
			_onPromoted -= onPromoted;
		}

		#endregion Promotion

		/// <summary>
		/// Unregisters the old particle's renderers, destroys it, and rebuilds it through
		/// SelectParticle so the new renderers are tracked.
		/// </summary>
		protected void UpdateSelectParticle() {
			RemoveFromRenderers(_selectParticle);
			Destroy(_selectParticle);
			_selectParticle = null;
			
			AddToRenderers(SelectParticle.GetComponentsInChildren<Renderer>());
		}

		internal virtual void CalculateNextPartialDestinationTo(Vector3 finalDestination, Action<List<Vector3>> callback) {
			
		}

		/// <summary>
		/// Sums the threat of unexpired observations strictly within the distance. The total starts
		/// at 0.001, so with nothing nearby it returns 0.001, not zero.
		/// </summary>
		public float ThreatAround(List<OnMapObjectObservation> observations, float closeDistanceThreshold) {
			float threatAround = 0.001f;
			
			foreach (var observation in observations) {
				if (observation.IsExpired == false && CheckIfCloseEnough(observation.Position, closeDistanceThreshold)) {
					threatAround += observation.OnMapObject.CurrentThreat();
				}
			}

			return threatAround;
		}

		/// <summary>
		/// Compares squared distances to avoid a square root.
		/// </summary>
		private bool CheckIfCloseEnough(Vector3 enemyPosition, float closeDistanceThreshold) {
			var sqrDistance = (enemyPosition - Position).sqrMagnitude;
			return sqrDistance < closeDistanceThreshold * closeDistanceThreshold;
		}

		/// <summary>
		/// Reading IndicatorsManager spawns a manager if none exists; the reference is then dropped
		/// so the next read spawns a fresh one.
		/// </summary>
		internal void CancelAllIndicators() {
			IndicatorsManager.CancelAllIndicators();
			_indicatorsManager = null;
		}

		/// <summary>
		/// Asks the fog of war whether this object's faction has the target's position revealed.
		/// </summary>
		internal bool CanSee(OnMapObject target) {
			return FogOfWar.IsPositionRevealedByFaction(target.Position, Faction);
		}

		internal virtual void ChangeFightMode() {
			
		}

		/// <summary>
		/// Fight mode chooses the attack-to-position action, otherwise the convert-to-position
		/// action; the position is the target and no object is passed.
		/// </summary>
		public void ExecuteAttackOrConvertToPosition(Vector3 position) {
			ActionBase actionToExecute;
			if (IsInFightMode) {
				actionToExecute = GetAction(ActionBase.PossibleActions.AttackToPositionAction);
			} else {
				actionToExecute = GetAction(ActionBase.PossibleActions.ConvertToPositionAction);
			}
			actionToExecute.PickTarget(null, position);
			actionToExecute.TryToExecute();
		}

		#region Selection

		/// <summary>
		/// Marks the object picked before raising the selected callback.
		/// </summary>
		internal virtual void Select() {
			SetPicked(true);
			OnSelected();
		}

		private void OnSelected() {
			_onSelected?.Invoke(this);
		}

		internal virtual void CustomOnBecameVisible() {
		}

		/// <summary>
		/// Casts straight down from 30 units above over 100 units against a fixed layer mask; with
		/// no hit, or no BoundPoint on the hit, the previous bound point is kept.
		/// </summary>
		internal void RaycastToLookForBoundpoint() {
			RaycastHit hit;
			bool wasHit = Physics.Raycast(Position + new Vector3(0f, 30f, 0f), new Vector3(0f, -1f, 0f), out hit, 100f, 4096);
			if (wasHit) {
				var boundPoint = hit.transform.GetComponent<BoundPoint>();
				if (boundPoint != null) {
					currentBoundPoint = boundPoint;
				}
			}
		}

		internal virtual void UpdateSectorModifier(Cult oldCult) {
		}

		/// <summary>
		/// Unpicks, releases the indicator manager back to the pool, then raises the deselected
		/// callback.
		/// </summary>
		internal virtual void Deselect() {
			SetPicked(false);
			DeinitializeIndicatorManager();
			if (_indicatorsManager != null) {
				_indicatorsManager.Deinitialize();
			}

			CGC.i.poolManager.Despawn(_indicatorsManager, 0f);
			_indicatorsManager = null;
			OnDeselected();
		}

		/// <summary>
		/// Deinitialises and despawns the indicator manager and clears the reference.
		/// </summary>
		public void DeinitializeIndicatorManager() {
			if (_indicatorsManager != null) {
				_indicatorsManager.Deinitialize();
			}

			CGC.i.poolManager.Despawn(_indicatorsManager, 0f);
			_indicatorsManager = null;
		}

		private void OnDeselected() {
			_onDeselected?.Invoke(this);
		}

		#endregion Selection

		#region Orders

		internal virtual void OrderTarget(OnMapObject target) {
		}

		internal virtual void ForceOrderTarget(OnMapObject target) {
		}

		/// <summary>
		/// Only movable persons: clears the ordered interaction and target, sets a zero arrival
		/// distance and a move strategy, and stops the state machine.
		/// </summary>
		private void OrderMoveToPosition(Vector3 destination) {
			var personObject = this as PersonObject;
			if (personObject != null && personObject.IsMovable) {
				Person person = personObject.person;
				personObject.person.OrderInteraction = null;
				personObject.ResetTarget();
				personObject.MovementCommander.SetArrivalDistance(0f);
				person.OrderStrategy = new MoveToPositionStrategy(person, destination, -1f);
				person.stateMachine.Deactivate();
				// Leaves any transient movement group so the unit is not pulled along with its
				// former group.
				var groupable = (IGroupable<IUnitFacade>) person.movementCommander.unit;
				if (groupable.transientGroup != null) {
					groupable.transientGroup.Remove(personObject.MovementCommander.unit);
					groupable.transientGroup = null;
				}
			}
		}

		/// <summary>
		/// Requires a movement commander with movement enabled and a controllable object;
		/// non-persons are ignored.
		/// </summary>
		internal void OrderMoveToDestinationForce(Vector3 destination) {
			if (_mapObject.movementCommander != null && _mapObject.movementCommander.IsMovementDisabled == false && IsControlable()) {
				if (this is PersonObject) {
					OrderMoveToPosition(destination);
				}
			}
		}

		public virtual void TryToFollow(OnMapObject target) {
		}

		#endregion Orders

		#region Hover

		/// <summary>
		/// The detail panel opens only when orders are enabled, the person manager exists, the
		/// identity is known and world descriptions are on; the hover-enter callback fires either
		/// way.
		/// </summary>
		public virtual void OnHoverEnter() {
			if (CGC.i.StoryControler.disableOrders == false && CGC.i.PersonManager != null &&
			    HasKnownIdentityForLocalPlayer && showWorldDescription) {
				CGC.i.uiController.detailPanel.Show(this);
			}

			_onHoverEnter?.Invoke();
		}

		/// <summary>
		/// Hides the detail panel and, when present, the world descriptor before the callback.
		/// </summary>
		public virtual void OnHoverExit() {
			CGC.i.uiController.detailPanel.Hide();
			if (WorldDescriptor != null) {
				WorldDescriptor.Hide();
			}

			_onHoverExit?.Invoke();
		}

		public virtual void OnHover() {
			_onHover?.Invoke();
		}

		/// <summary>
		/// Keeps the selection visual for selected objects and for the local player's squad
		/// members.
		/// </summary>
		internal void HideHoverVisualisations() {
			if (isSelected == false) {
				if (IsLocalPlayerFaction == false || LocalPlayer.SelectedSquad.Contains(this) == false) {
					HideSelection();
				}
			}
		}

		#endregion Hover

		#region EventsRegistration

		private void OnDeath() {
			_onDeath?.Invoke(this);
		}

		internal void RegisterOnHealthChange(Action<float> onHealthChange) {
			_onHealthChanged += onHealthChange;
		}

		internal void RegisterOnFaithChange(Action<float> onFaithChange) {
			_onFaithChanged += onFaithChange;
		}

		internal void UnregisterOnHealthChange(Action<float> onHealthChange) {
			_onHealthChanged -= onHealthChange;
		}

		internal void UnregisterOnFaithChange(Action<float> onFaithChange) {
			_onFaithChanged -= onFaithChange;
		}

		/// <summary>
		/// The returned closure calls UnregisterOnDeath with the same handler.
		/// </summary>
		internal Action RegisterOnDeath(Action<OnMapObject> onDeath) {
			_onDeath += onDeath;
			return () => { UnregisterOnDeath(onDeath); };
		}

		internal void UnregisterOnDeath(Action<OnMapObject> onDeath) {
			_onDeath -= onDeath;
		}

		private void CultChanged() {
			OnCultChanged?.Invoke(this);
		}

		/// <summary>
		/// Adds to the public OnCultChanged event and returns a closure that removes the handler
		/// again.
		/// </summary>
		internal Action RegisterOnCultChanged(Action<OnMapObject> onCultChanged) {
			OnCultChanged += onCultChanged;
			return () => { OnCultChanged -= onCultChanged; };
		}

		internal void UnregisterOnCultChanged(Action<OnMapObject> onCultChanged) {
			OnCultChanged -= onCultChanged;
		}

		internal void RegisterOnBeingSeen(Action<OnMapObject> onBeingSeen) {
			_onBeingSeen += onBeingSeen;
		}

		internal void UnregisterOnBeingSeen(Action<OnMapObject> onBeingSeen) {
			_onBeingSeen -= onBeingSeen;
		}

		#endregion EventsRegistration
	}
}
