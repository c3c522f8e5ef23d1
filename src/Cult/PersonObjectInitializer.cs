/*
 * Stands in on the map for a person who is spawned later. In play it hides its own renderers,
 * registers with the person manager and polls from Update until the network map is ready. It then
 * destroys itself if the scene is not among its missions, and for a non-local owner it waits until
 * a local believer comes near. MakeInitialization then spawns a PersonObject, copies these
 * settings onto it, joins it to the owning cult and sets its strategy. Afterwards the initializer
 * deactivates itself unless the mission keeps it after spawning. Save and Load persist its flags
 * and its active state.
 */
using System;
using System.Collections.Generic;
using Cult;
using DevionGames;
using I2.Loc;
using MyBox;
using Sirenix.Utilities;
using UnityEngine;

namespace Cult
{
public class PersonObjectInitializer : OnMapObject
{
    /// <summary>
    /// Editor toggle shared by all initializers: draws a blue sphere on non-citizen spawners whose
    /// owner for the open scene is neutral.
    /// </summary>
    public static bool drawGizmosIfNeutral;
    /// <summary>
    /// Cleared by DisableAfterInitialization and written by Save, so a loaded game knows whether
    /// this initializer had already spawned its person.
    /// </summary>
    private bool isActivated = true;
    public bool readyToBeDestroeyd;
    [Space(5)] [Header("SPECIAL PERMISSIONS")]
    public bool canBeConverted = true;
    public bool canBeAutoTargeted = true;
    
    /// <summary>
    /// Set once the scene check in Update passes, so the mission-list test and its Destroy run only
    /// until the first pass.
    /// </summary>
    private bool _checkedThatItShouldntBeDestroyed;
    /// <summary>
    /// False until the spawn block in MakeInitialization has run; it is saved, so a loaded
    /// initializer does not spawn a second person.
    /// </summary>
    private bool _awakeInit;
    public bool alreadyInitialized;
    /// <summary>
    /// Placeholder model that is destroyed on initialization unless the mission keeps the
    /// initializer after spawning.
    /// </summary>
    public GameObject tempModel;
    /// <summary>
    /// When true, spawning of a person not owned by the local player waits until one of the local
    /// player's believers is close.
    /// </summary>
    public bool ShouldSpawnWhenCloseToPlayer = true;
    /// <summary>
    /// Names of story objects that use this spawner; kept free of duplicates by AddToStoryUsageList
    /// and drawn as gizmo rings.
    /// </summary>
    public List<string> usedInStoryObjects = new List<string>();
    
    
    /// <summary>
    /// Compared with the map's difficulty level in MakeInitialization; if it is higher, the
    /// initializer destroys itself instead of spawning.
    /// </summary>
    public int minimalDificultyLevel;
    public string nameOfPerson;
    public EPersonType personType;
    [UnityEngine.Serialization.FormerlySerializedAs("canProphetRebornIn")]
    public PersonObject.HeroRebirthPriority heroRebirthPriority;
    public Strategy.PossibleStrategies overrideToStrategy;
    public List<PatrolWayPoint> patrollingPathIfPatrolStrategy;
    public string storyID;
    public OnMapObject orderedTarget;
    public bool deactivateCursorsBeforeJoiningTheCult;
    public bool ifIsStealtherShouldBeHidden;
    public bool appearInStealthModeForAMoment;
    public bool turnOffPersonWhenDone;
    [MyBox.Utility.ConditionalField(nameof(personType), EPersonType.ModelCitizen)]
    public bool forceMale;

    public bool noIdleWhipping;
    
    public bool noMoveAnimation;
    
    public bool shouldBeControlledByAi;
    
    [Space(5)] [Header("AGGRESSIVE CIVILIANS")]
    public bool isFuriousCitizen;
    
    [Space(5)] [Header("SPECIAL IDLE")]
    public bool spawnWithoutOffset;
    public bool spawnInSpecialIdle;
    public ECitizensSpecialIdle specialIdle;
    public bool isIntouchable;
    
    [Space(5)] [Header("ON WHICH MISSIONS")]
    public bool appearOnAllMissions;
    public bool dontDestroyAfterSpawn;
    public Placement.Owner owner;
    public List<OnWhichLevels> onWhichMissionsToAppear;
    
    /// <summary>
    /// Radius of the first story gizmo ring; each further ring is one unit larger.
    /// </summary>
    [HideInInspector] public int minGizmoSize = 2;
    [HideInInspector] public List<Color> usedColors;
    
    public static bool drawStoryGizmos;
    public static bool drawAttackRangeGizmos;

    /// <summary>
    /// Set from outside; when true the spawned person is cloaked by DelayedSetStealthMode once its
    /// colours are assigned.
    /// </summary>
    internal bool confessorFromWavesSpawner;
    internal GameObject toFollow;
    /// <summary>
    /// Mission entry for the current scene, resolved in Update; MakeInitialization does nothing
    /// while it is null.
    /// </summary>
    internal OnWhichLevels onWhichLevel;
    [SerializeField][Sirenix.OdinInspector.ReadOnly]
    private PersonObject _personView;
    private Cult _ownersCult;
    private AmbushController _ambushConfig;
    /// <summary>
    /// Guards the one-time extras (stealth, ambush, cyberdog, special idle) run after the first
    /// full initialization.
    /// </summary>
    private bool _madeItAlready;
    private bool _doneOnce;
    private bool _initializationReady;
    private string _sceneName;
    /// <summary>
    /// Time of the next allowed Update check; it is pushed forward by a random offset and by
    /// distance so that initializers do not all poll on the same frame.
    /// </summary>
    private float _lastTimeCheckedInitialization;
    private float _lastTimeChecked;
    public bool sidesSwitchingEnabled = true;
    /// <summary>
    /// Reference to the local player's believers list, taken once the map is ready and scanned for
    /// distance checks.
    /// </summary>
    private List<PersonObject> _playerBelievers;
    private PersonTypeDescriptor _myDescriptor;
    /// <summary>
    /// Callbacks added by RegisterOnInitialized and raised once the person is set up.
    /// </summary>
    private Action<PersonObject> _onInitialized;
    
    /// <summary>
    /// Lazy accessor: if no person exists yet it calls MakeInitialization, so it can still return
    /// null when the mission entry is unresolved or nothing was spawned.
    /// </summary>
    public PersonObject PersonView
    {
        get
        {
            if (_personView == null) 
                MakeInitialization();
            return _personView;
        }
    }

    /// <summary>
    /// Field names that SaveGameManager stores and restores by name; renaming one of these fields
    /// changes its save key.
    /// </summary>
    public override List<string> PrimitiveFields => new List<string>()
    {
        nameof(readyToBeDestroeyd),
        nameof(_checkedThatItShouldntBeDestroyed),
        nameof(_awakeInit),
        nameof(alreadyInitialized)
    };

    /// <summary>
    /// Cached lookup of an AmbushController on this same GameObject; it stays null when there is
    /// none, and the lookup is then repeated on each access.
    /// </summary>
    internal AmbushController AmbushConfig
    {
        get
        {
            if (_ambushConfig == null)
            {
                _ambushConfig = GetComponent<AmbushController>();
            }
            
            return _ambushConfig;
        }
    }
    /// <summary>
    /// Each read recomputes the owner and stores the cult through the setter. The global owner is
    /// used when the person appears on all missions or no mission is listed; otherwise the owner
    /// comes from the current mission entry. That owner may then be swapped by the players
    /// controller. For an owner value outside the three cases, the previously stored cult is
    /// returned.
    /// </summary>
    internal Cult OwnersCult
    {
        get
        {
            bool shouldDefaultToAll = appearOnAllMissions || onWhichMissionsToAppear.Count == 0;
            Placement.Owner ownerKind = shouldDefaultToAll ? owner : onWhichLevel.owner;
            if (sidesSwitchingEnabled)
            {
                ownerKind = CGC.i.PlayersControler.SwitchOwnersIfNecesery(ownerKind);
            }
            
            switch (ownerKind)
            {
                case Placement.Owner.localPlayer:
                    OwnersCult = CGC.i.PlayersControler.Player1.Cult;
                    break;
                case Placement.Owner.neutralPlayer:
                    OwnersCult = Cult.NeutralCult();
                    break;
                case Placement.Owner.enemyPlayer:
                    OwnersCult = CGC.i.PlayersControler.Player2.Cult;
                    break;
                default:
                    break;
            }
                
            return _ownersCult;
        }
        set => _ownersCult = value;
    }
    /// <summary>
    /// The global flag applies when the person appears on all missions; otherwise the current
    /// mission entry decides.
    /// </summary>
    private bool DontDestroyAfterSpawn => 
        appearOnAllMissions ? dontDestroyAfterSpawn : onWhichLevel.dontDestroyAfterSpawn;
    /// <summary>
    /// Squared distance, compared directly with squared distances so no square root is needed.
    /// </summary>
    private float SqrMinSqrDistanceToInitializeEnemyPersonObject =>
        GameFlowController.i.GameMechanicsParameters.distances.sqrMinDistanceToInitializeEnemyPersonObject;
    /// <summary>
    /// Cached descriptor, looked up again when personType changes (MakeInitialization can override
    /// it). If the prefabs manager has no person descriptors, Add is called before the lookup.
    /// </summary>
    private PersonTypeDescriptor MyDescriptor
    {
        get
        {
            if (_myDescriptor == null || _myDescriptor.type != personType)
            {
                PrefabsManager prefabsManager = FindObjectOfType<PrefabsManager>();
                if (prefabsManager.onMapObjectDescriptors.personDescriptors.DescriptorsCount == 0)
                {
                    prefabsManager.onMapObjectDescriptors.personDescriptors.Add();
                }

                _myDescriptor = prefabsManager.onMapObjectDescriptors.personDescriptors.FindByType(personType);
            }
            
            return _myDescriptor;
        }
    }
    
    public OnWhichLevels OnWhichLevelForEditorScript
    {
        get => onWhichLevel;
    }

    /// <summary>
    /// Disables every child renderer so the spawner's own geometry is not visible during play.
    /// </summary>
    private void Awake()
    {
        Renderer[] ren = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in ren)
        {
            r.enabled = false;
        }
        
        CGC.i.PersonManager.AddToInitializersList(this);
        
        // Keeps only the yaw, so a tilted spawner still produces an upright person.
        float yRotation = transform.eulerAngles.y;
        Vector3 rotation = new Vector3(0, yRotation, 0);
        transform.rotation = Quaternion.Euler(rotation);
    }

    /// <summary>
    /// Throttles work to one check at least a second after _lastTimeChecked, measured in unscaled
    /// time so that pausing does not stop it.
    /// </summary>
    private void Update()
    {
        if (Time.unscaledTime - _lastTimeChecked < 1f)
            return;
        
        // Adds a random 0 to 3 s offset, so the next check comes 1 to 4 s later and spawners
        // spread out across frames.
        _lastTimeChecked = Time.unscaledTime + 3f * UnityEngine.Random.value;

        // Scene name and believers list are cached only after the network launcher reports the map
        // ready; nothing below runs before that.
        if (!_initializationReady && CGC.i != null && CGC.i.NetworkSceneLauncher != null &&
            CGC.i.NetworkSceneLauncher.mapReady)
        {
            _initializationReady = true;
            _sceneName = CGC.i.mapSettings.sceneName;
            _playerBelievers = CGC.i.PlayersControler.localPlayer.Cult.belivers;
        }
        
        if (_initializationReady)
        {
            // Deletes a spawner that is not global and has no entry for this scene; after one pass
            // the flag skips this search.
            if (!_checkedThatItShouldntBeDestroyed && !appearOnAllMissions &&
                !onWhichMissionsToAppear.Exists(x => x.levelName == _sceneName))
            {
                Destroy(gameObject); 
            }
            else
            {
                _checkedThatItShouldntBeDestroyed = true;
            
                // Special idle spawns always ignore the spawn offset.
                if (spawnInSpecialIdle)
                {
                    spawnWithoutOffset = true;
                }

                // With no entry for the scene (possible only for global spawners), a new entry is
                // made from the default owner and stored in the list.
                if (onWhichLevel == null)
                {
                    onWhichLevel = onWhichMissionsToAppear.Find(x => x.levelName == _sceneName);
                    
                    if (onWhichLevel == null)
                    {
                        onWhichLevel = new OnWhichLevels(owner, _sceneName);
                        onWhichMissionsToAppear.Add(onWhichLevel);

                    }
                    
                }
                
                bool hasPlayerCloseBy = false;
                float minSqrDistance = Mathf.Infinity;
                // Only persons not owned by the local player wait for proximity; the loop stops at
                // the first believer within range and tracks the nearest one otherwise.
                if (ShouldSpawnWhenCloseToPlayer && OwnersCult != CGC.i.PlayersControler.localPlayer.Cult)
                {
                    int playerBelieversCount = _playerBelievers.Count;
                    for (int i = 0; i < playerBelieversCount; i++)
                    {
                        if (_playerBelievers[i] != null)
                        {
                            float currentSqrDistance = (_playerBelievers[i].transform.position - transform.position).sqrMagnitude;
                            if (currentSqrDistance < SqrMinSqrDistanceToInitializeEnemyPersonObject)
                            {
                                hasPlayerCloseBy = true;
                                break;
                            }
                            if (currentSqrDistance < minSqrDistance)
                            {
                                minSqrDistance = currentSqrDistance;
                            }
                        }
                    }

                    if (!hasPlayerCloseBy)
                    {
                        // Backs off by squared distance over 10000 seconds, capped at 10: a
                        // nearest believer at 200 units (40000) delays the next check by 4 s. With
                        // no believers the minimum stays infinite and the delay is 10 s.
                        _lastTimeChecked += Mathf.Min(10, minSqrDistance / 10000);
                        return;
                    }
                }

                // Entries flagged dontSpawnImmediately are skipped here and left for other code to
                // spawn.
                if (!onWhichLevel.dontSpawnImmediately) //checks if this unit should be spawned after some conditions
                {
                    if (alreadyInitialized)
                    {
                        // A kept-alive spawner that has already initialized marks its entry so
                        // later ticks do not spawn again.
                        if (DontDestroyAfterSpawn)
                        {
                            onWhichLevel.dontSpawnImmediately = true;
                        }
                    }
                    else
                    {
                        MakeInitialization();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs from Update or from the PersonView getter. The spawn block runs on first use, or again
    /// for a kept-alive spawner whose person is missing. Ownership then selects the convert branch
    /// or the neutral branch, and the tail applies per-type tweaks and may deactivate the
    /// initializer.
    /// </summary>
    private void MakeInitialization()
    {
        if (onWhichLevel != null) //means that this objects should not be disabled (will be initialized)
        {
            // The placeholder model is kept only when the spawner stays alive after spawning.
            if (tempModel != null && !DontDestroyAfterSpawn)
            {
                Destroy(tempModel.gameObject);
            }
            
            if (!_awakeInit || (!alreadyInitialized && DontDestroyAfterSpawn && _personView == null))
            {
                _awakeInit = true;
                
                if (minimalDificultyLevel > CGC.i.mapSettings.dificultyLevel)
                {
                    Destroy(gameObject);
                    return;
                }
                
                // Special idle uses the spawn call's two-flag form; other persons pass
                // spawnWithoutOffset, which Update already set when special idle is on.
                if (spawnInSpecialIdle)
                {
                    _personView = CGC.i.LevelControl.SpawnPerson(transform.position, true, true).GetComponent<PersonObject>();
                }
                else
                {
                    _personView = CGC.i.LevelControl.SpawnPerson(transform.position, spawnWithoutOffset).GetComponent<PersonObject>();
                }
                
                PersonView.Rotation = transform.rotation;
                PersonView.person.pObj = PersonView;
                
                if (nameOfPerson != string.Empty)
                    _personView.gameObject.name = nameOfPerson;

                PersonView.storyId = storyID;

                // A mission entry can replace the person type; this writes personType itself,
                // which also invalidates the cached descriptor.
                if (!appearOnAllMissions && onWhichLevel.hasAnotherType)
                { 
                    personType = onWhichLevel.overridingType;
                }

                // Random.Range(0, 2) returns 0 or 1, so an unforced model citizen becomes a woman
                // half the time; the Pissing idle always keeps the male type.
                if (personType == EPersonType.ModelCitizen && !forceMale && specialIdle != ECitizensSpecialIdle.Pissing && UnityEngine.Random.Range(0, 2) == 1)
                {
                    personType = EPersonType.WomanCitizen;
                }

                PersonView.PersonType = personType;
                PersonView.canHeroRebornInMe = heroRebirthPriority;

                PersonView.isUntouchable = isIntouchable;
                
                PersonView.deactivatedCursorsBeforeJoiningTheCult = deactivateCursorsBeforeJoiningTheCult;
                PersonView.canBeConverted = canBeConverted;
                
                PersonView.cannotBePaused = onWhichLevel.nonPauseableUnit;
                PersonView.forceLockedSelection = onWhichLevel.forceLockSelectability;
                
                // Stores the scene-rooted path of this spawner, such as Scene/Root/Spawner, on the
                // person.
                PersonView.mySpawnerName = GetObjectPathInHierarchy(this.gameObject);
                
                PersonView.ShouldAppearOnLeftPanel = onWhichLevel.shouldAppearOnLeftPanel;
                PersonView.canResurrect = onWhichLevel.canResurrect;
                PersonView.forceControlByAi = shouldBeControlledByAi;

                PersonView.isFurious = isFuriousCitizen; 
                PersonView.citizensSpecialIdle = specialIdle;

               

                // Every setting above is copied before this call, so the descriptor-based setup
                // sees the final type and flags.
                PersonView.InitializeFromDescriptor();
            }

            // Stops when the spawn block was skipped and no person exists yet.
            if (_personView == null) return;

            PersonView.Init();
            
            // Branch for persons owned by a player cult: they are converted instantly without
            // effects, and the type is set again after the conversion.
            if (OwnersCult != Cult.NeutralCult())
            {
                PersonView.modifierController.Init();
                PersonView.ForceInstantConvert(OwnersCult, playEffects: false);
                PersonView.PersonType = personType; // should be there to properly load forced male converts
                PersonView.CreateOrUpdateModel();
                
                // A blank name or the default "Person" gets a generated citizen name; any other
                // name is used alone with an empty surname.
                if (nameOfPerson == string.Empty || nameOfPerson == "Person")
                {
                    PersonView.SetCitizenName();
                }
                else
                {
                    PersonView.person.nameOfPerson = nameOfPerson;
                    PersonView.person.surnameOfPerson = string.Empty;
                }
                
                PersonView.SetInfo();
                
                // Faith is filled to the maximum only once the game has launched.
                if (CGC.i.NetworkSceneLauncher.gameLaunched)
                    PersonView.ContainingFaith = PersonView.MaxContainingFaith;

                PersonView.MovementCommander.SetMaxSpeed();

                // On difficulty 0, persons not owned by the local player get stats adjusted for
                // that difficulty.
                if (CGC.i.mapSettings.dificultyLevel == 0 && OwnersCult != CGC.i.PlayersControler.localPlayer.Cult)
                {
                    PersonView.personStats = new Statistics(PersonView.AdjustStatsToDifficulty(CGC.i.mapSettings.dificultyLevel));
                }

                if (MyDescriptor.WhatCanIDo.Contains(Interaction.Interactions.Heal))
                {
                    PersonView.actionSettings.AutoHealOn = true;
                }
                
                PersonView.person.SetDefaultActiveInteraction();
                
                // The strategy is set after the default interaction, because SetStrategy may
                // replace that interaction for resource gathering.
                SetStrategy();

                if (PersonView.person.ActiveStrategy is PatrolStrategy patrolStrategy)
                {
                    patrolStrategy.Initialize(patrollingPathIfPatrolStrategy);
                }
                
                if (PersonView.PersonType == EPersonType.Martyr)
                {
                    PersonView.MakeNewCyberDoge();
                }
                
                InitializationReady(PersonView);
                alreadyInitialized = true;
            } else if (OwnersCult == Cult.NeutralCult()) 
            {
                PersonView.JoinCult(Cult.NeutralCult());
                PersonView.PersonType = personType; // should be there to properly load forced male converts
                PersonView.CreateOrUpdateModel();
                
                if (nameOfPerson == string.Empty || nameOfPerson == "Person")
                {
                    PersonView.SetCitizenName();
                }
                else
                {
                    PersonView.person.nameOfPerson = nameOfPerson;
                    PersonView.person.surnameOfPerson = string.Empty;
                }
                
                PersonView.SetInfo();
                PersonView.MovementCommander.SetMaxSpeed();
                
                if (CGC.i.mapSettings.dificultyLevel == 0 && OwnersCult != CGC.i.PlayersControler.localPlayer.Cult)
                {
                    PersonView.personStats = new Statistics(PersonView.AdjustStatsToDifficulty(CGC.i.mapSettings.dificultyLevel));
                }

                SetStrategy();
                
                if (PersonView.person.ActiveStrategy is PatrolStrategy patrolStrategy)
                {
                    patrolStrategy.Initialize(patrollingPathIfPatrolStrategy);
                }

                if (orderedTarget != null)
                {
                    PersonView.person.pObj.OrderTarget(orderedTarget);
                }
                else
                {
                    PersonView.ResetInteractionToDefault();
                }
                
                if (PersonView.PersonType == EPersonType.Martyr)
                {
                    PersonView.MakeNewCyberDoge();
                }
                
                InitializationReady(PersonView);
                alreadyInitialized = true;
            }
            
            // Penitent-only animation overrides, applied in either branch.
            if (PersonView.PersonType == EPersonType.Penitent)
            {
                if (noIdleWhipping)
                {
                    PersonView.StopAnimation(EAnimationParameter.IdleWhipping);
                }

                if (noMoveAnimation)
                {
                    PersonView.StartAnimation(EAnimationParameter.NoMoveAnimation);
                }
            }

            if (confessorFromWavesSpawner)
            {
                PersonView.StartCoroutine(DelayedSetStealthMode());
            }
            
            PersonView.ShouldBeAutoTargeted = canBeAutoTargeted;

            // Finds the player whose HQ still points at this initializer as its prophet, repoints
            // both references to the spawned person and records that player's index.
            if (PersonView.IsProphet)
            {
                for (int i = 0; i < CGC.i.PlayersControler.players.Length; i++)
                {
                    if (CGC.i.PlayersControler.players[i].Team.Hq.prophet == this)
                    {
                        CGC.i.PlayersControler.players[i].Team.Hq.prophet = PersonView;
                        CGC.i.PlayersControler.players[i].prophet = PersonView;
                        PersonView.prophetOf = i;
                        break;
                    }
                }
            }

            // Initialized spawners run the one-time extras once and deactivate; spawners that
            // matched neither ownership branch also deactivate; kept-alive spawners stay active.
            if (alreadyInitialized && !DontDestroyAfterSpawn)
            {
                if (!_madeItAlready)
                {
                    _madeItAlready = true;
                    
                    if (PersonView.PersonType == EPersonType.Confessor)
                    {
                        if (ifIsStealtherShouldBeHidden)
                        {
                            PersonView.StartCoroutine(DelayedSetStealthMode());
                               
                        }
                        else if (appearInStealthModeForAMoment)
                        {
                            // The 2 s limit makes the confessor uncloak again after two seconds.
                            PersonView.StartCoroutine(DelayedSetStealthMode(2f));
                        }
                    }
                    
                    SetStealthersAmbush();
                    
                    SetCyberdog();
                    
                    if (spawnInSpecialIdle && PersonView.PersonType == EPersonType.ModelCitizen)
                    {
                        PersonView.SetSpecialIdleState(specialIdle, transform.rotation.eulerAngles);
                    }

                    // Confessors are left active here; a confessor is turned off by
                    // SetStealthModeToConfessor after it cloaks.
                    if (turnOffPersonWhenDone && PersonView.PersonType != EPersonType.Confessor)
                    {
                        PersonView.gameObject.SetActive(false);
                    }
                    
                }

                DisableAfterInitialization();
            } 
            else if (!DontDestroyAfterSpawn)
            {
                DisableAfterInitialization();
            }
        }
    }

    /// <summary>
    /// The mission entry's strategy wins when it overrides; otherwise overrideToStrategy applies.
    /// For resource gathering, Earn is picked before Pray, and a person able to do neither keeps
    /// its current interaction. The enum's name is passed to the factory, so strategy names must
    /// match.
    /// </summary>
    private void SetStrategy()
    {
        Person person = PersonView.person;
        Strategy.PossibleStrategies strategyToSet = onWhichLevel.overrideStrategy ? onWhichLevel.strategy : overrideToStrategy;
            
        if (strategyToSet == Strategy.PossibleStrategies.GainResourcesStrategy)
        { 
            List<Interaction.Interactions> myPossibleActions = MyDescriptor.WhatCanIDo;
            if (myPossibleActions.Contains(Interaction.Interactions.Earn)) //earn -> has priority
            {
                person.ActiveInteraction = new Earn(person);
            } else if (myPossibleActions.Contains(Interaction.Interactions.Pray)) {
                person.ActiveInteraction = new Pray(person);
            } 
        }

        person.ActiveStrategy = CGC.i.MechanicsFactory.GetStrategy(strategyToSet.ToString(), person);
    }

    private void InitializationReady(PersonObject personView)
    {
        _onInitialized?.Invoke(personView);
    }

    /// <summary>
    /// Clears the saved active flag and deactivates this GameObject; the spawned person is a
    /// separate object.
    /// </summary>
    internal void DisableAfterInitialization()
    {
        isActivated = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Saves the PrimitiveFields values plus the active flag under a key built from SavingID.
    /// </summary>
    public override void Save(ES3File writer)
    {
        SaveGameManager.Instance.SavePrimitiveData(writer, this, PrimitiveFields);
        
        writer.Save($"?tag={SavingID}isActivated", isActivated);
    }

    /// <summary>
    /// A save without this key destroys the spawner. With an ambush config, only this component is
    /// toggled so the GameObject stays active; otherwise the whole GameObject is toggled.
    /// </summary>
    public override void Load(ES3File reader)
    {
        if (reader.KeyExists($"?tag={SavingID}isActivated"))
        {
            var initializerIsActivated = reader.Load<bool>($"?tag={SavingID}isActivated");
            
            SaveGameManager.Instance.LoadPrimitiveData(reader, this, PrimitiveFields);

            if (AmbushConfig == null)
            {
                gameObject.SetActive(initializerIsActivated);
            }
            else
            {
                enabled = initializerIsActivated;
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    /// <summary>
    /// Collects names from the object up to the root, then the scene name. For "Guard" under root
    /// "Spawners" in scene "Level1" the list is [Guard, Spawners, Level1].
    /// </summary>
    private string GetObjectPathInHierarchy(GameObject obj)
    {
        List<string> parents = new List<string>();
        //Fill list with parent objects/ancestors
        GameObject currentObject = obj;
        while (currentObject.transform.parent != null)
        {
          parents.Add(currentObject.name);
          currentObject = currentObject.transform.parent.gameObject;
        }
        //Add name of the root object
        parents.Add(currentObject.name);
        //Add Scene name
        parents.Add(obj.scene.name);
 
        return CreateObjectPathInHierarchy(parents);
    }
    
    //Writes each string to a single string with its parent name
    private static string CreateObjectPathInHierarchy(List<string> parents)
    {
      string finalName = string.Empty;
      // Walks the list backwards, leaving index 0 for the end: [Guard, Spawners, Level1] gives
      // "Level1/Spawners/Guard".
      for(int i = parents.Count - 1; i > 0; i--)
      {
        finalName += $"{parents[i]}/";
      }
      finalName += parents[0];
      return finalName;
    }

    public override void Earn(PersonObject pObj) { }

    public override void Pray(PersonObject pObj) { }
    

    /// <summary>
    /// The spawner itself never counts as dead.
    /// </summary>
    public override bool IsDead() 
    {
        return false;
    }
    
    public override void Die() 
    {
        CGC.i.PersonManager.RemoveOnMapObjectFromListWhenDead(this);
    }

    /// <summary>
    /// Cloaks the spawned person and, if requested, turns it off.
    /// </summary>
    internal void SetStealthModeToConfessor(float timeLimit = 0f)
    {
        PersonView.ActivateNanoCloak();
        if (turnOffPersonWhenDone)
        {
            PersonView.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Copies this spawner's ambush settings onto a new AmbushController on the spawned person,
    /// then deactivates the GameObject holding the original config. Confessors are cloaked first.
    /// </summary>
    private void SetStealthersAmbush()
    {
        if (AmbushConfig != null)
        {
            if (personType == EPersonType.Confessor)
            {
                SetStealthModeToConfessor();
            }

            AmbushController ac = _personView.gameObject.AddComponent<AmbushController>();
            ac.ConfigureAmbush(AmbushConfig, _personView);
            AmbushConfig.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Cyberdogs are set to guard their spawn place, ordered to fight and not to follow a bomber.
    /// </summary>
    private void SetCyberdog()
    {
        if (personType == EPersonType.Cyberdog)
        {
            _personView.person.ActiveStrategy = new GuardPlaceStrategy(_personView.person);
            _personView.person.OrderInteraction = new Fight(_personView.person);
            _personView.isFollowingBomber = false;
        }
    }
    
    /// <summary>
    /// Polls every half second until the model's ColorHandler reports its colours assigned, then
    /// cloaks; a positive limit removes the cloak after that many seconds.
    /// </summary>
    private System.Collections.IEnumerator DelayedSetStealthMode(float timeLimit = 0f)
    {
        var personsColorHandler = PersonView.model.GetComponentInChildren<ColorHandler>();
        while (!personsColorHandler.assigned)
        {
            yield return new WaitForSeconds(0.5f);
        }
        SetStealthModeToConfessor(timeLimit);
        if (timeLimit > 0f)
        {
            yield return new WaitForSeconds(timeLimit);
            PersonView.DeactivateNanoCloak();
        }
    }

    /// <summary>
    /// Adds the name only if it is not already listed.
    /// </summary>
    public void AddToStoryUsageList(string storyObjectName)
    {
        if(!usedInStoryObjects.Contains(storyObjectName))
            usedInStoryObjects.Add(storyObjectName);
    }

    void OnDrawGizmos()
    {
        if (drawGizmosIfNeutral && personType != EPersonType.ModelCitizen && personType != EPersonType.WomanCitizen)
        {
            if (appearOnAllMissions)
            {
                if (owner == Placement.Owner.neutralPlayer)
                {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawWireSphere(transform.position, 10);
                }
            }
            else
            {
                // Inserts a space before the last character of the first loaded scene's name, e.g.
                // "Level3" becomes "Level 3", to match the mission entry names.
                string missionName = UnityEngine.SceneManagement.SceneManager.GetSceneAt(0).name;
                missionName = missionName.Insert(missionName.Length - 1, " ");
                OnWhichLevels foundLvl = onWhichMissionsToAppear.Find(onWhichLevels => onWhichLevels.levelName.Equals(missionName));
                if (foundLvl != null && foundLvl.owner == Placement.Owner.neutralPlayer)
                {
                    Gizmos.color = Color.blue;
                    Gizmos.DrawWireSphere(transform.position, 10);
                }
            }
        }

        if (drawAttackRangeGizmos)
        {
            DrawUnitAttackRangeGizmo();
        }
        
        if (drawStoryGizmos)
        {
            // One ring per non-null story entry, each one unit wider; colours are created on
            // demand and kept in usedColors so they stay the same between redraws.
            int i = 0;
            foreach (var usedInStoryObject in usedInStoryObjects)
            {
                if (usedInStoryObject != null)
                {
                    if (usedColors.Count < i + 1)
                    {
                        usedColors.Add(UnityEngine.Random.ColorHSV(0f, 1f, 0f, 1f, 0f, 1f));
                    }
                    
                    Gizmos.color = usedColors[i];
                    Gizmos.DrawWireSphere(transform.position, minGizmoSize + i);
                    i++;
                }
            }
        }
    }

    /// <summary>
    /// A zero attack range is taken as unset, so base values are computed before the range sphere
    /// is drawn.
    /// </summary>
    private void DrawUnitAttackRangeGizmo()
    {
        Gizmos.color = Color.magenta;
        if (MyDescriptor != null)
        {
            if (Math.Abs(MyDescriptor.personsStatistics.AttackRange) < Mathf.Epsilon)
            {
                MyDescriptor.personsStatistics.CalculateBaseValues();
            }

            Gizmos.DrawWireSphere(transform.position, (float) MyDescriptor.personsStatistics.AttackRange);
        }
    }

    private void OnDestroy()
    {
        CGC.i.PersonManager.RemoveFromInitializersList(this);
    }

    /// <summary>
    /// Returns an action that removes the same callback, so the caller can unsubscribe.
    /// </summary>
    internal Action RegisterOnInitialized(Action<PersonObject> onInitialized)
    {
        _onInitialized += onInitialized;
        return () => 
        {
            _onInitialized -= onInitialized;
        };
    }
}
}
