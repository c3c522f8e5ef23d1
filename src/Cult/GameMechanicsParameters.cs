/*
 * Holds the tunable gameplay, AI, camera, color, distance, timing and layer settings as
 * serializable nested groups on one MonoBehaviour, edited in the Unity inspector and read by
 * gameplay code. On Awake it can resolve the layer masks by name when shouldInitialize is set. On
 * each enable it starts a coroutine that polls every 0.1 seconds until the prefab manager's
 * building and person descriptors report ready, then copies threat and gain factors from sheet
 * data onto those descriptors. The fog-of-war flag caches the map's setting per mission, and a few
 * derived properties return squared distances or combine flags with the build type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cult.AI;
using MyBox.Utility;
using UnityEngine;
using UnityEngine.Serialization;

namespace Cult
{
    /// <summary>
    /// The nested settings classes are marked Serializable so Unity stores their fields inside this
    /// component. Their field initializers are only defaults for a newly added component; values
    /// saved in the inspector take precedence over them.
    /// </summary>
    public class GameMechanicsParameters : MonoBehaviour
    {
        public string passwordToUnlockCheats = "CHEATS_PASSWORD_PLACEHOLDER";
        public VersionSettings versionSettings;
        public bool NoMouseCamera;
        public bool enableCheats;
        public string serverIP;
        public GameMechanics gameMechanics;
        public Colors colors;
        public Distances distances;
        public HealthPoints healthPoints;
        public PersonStatistics personStatistics;
        public BuildingStatistics buildingStatistics;
        public PlayerOptionalVariables playerOptionalVariables;
        public EconomyParameters economyParameters;
        public Sizes sizes;
        public StateTimes stateTimes;
        public TimePeriods timePeriods;
        public Dialogs dialogsParameters;
        public CameraParameters cameraParameters;
        public BarsSettings barsSettings;
        public SettingsParameters settings;
        public AIParameters aiParameters;
        public DebugParameters debugParameters;
        public Layers layers;
        public bool shouldInitialize;
        public EDebugCreedChoices debugCreedChoice;
        [SerializeField] public bool _controlsShouldBeEditable = true;

        /// <summary>
        /// False whenever the game flow controller's version settings report a showcase build,
        /// whatever the serialized flag holds. It reads GameFlowController.i rather than the
        /// versionSettings field above, so that singleton must exist whenever this is read.
        /// </summary>
        public bool ControlsShouldBeEditable => _controlsShouldBeEditable &&
                                                !(GameFlowController.i.versionSettings.BuildType ==
                                                  EBuildType.ShowcaseBuild);

        [Serializable]
        public class GameMechanics
        {
            public bool tutorialsDeactivated = true;
            public bool logMovementOrders;
            public bool logMovementOrdersWithLastDestinationOffset;

            public bool playVideoClips = false;

            public bool drawPersonDistancesGizmos = true;

            public bool AI = true;

            public bool allowCameraRotations;
            public bool allowCameraZoom;
            public bool allowCancellingGroupConvert;
            public bool allowActionCancelByClickingOnMap;
            public bool buildingCounters;
            public bool canUnselectChoosenUnit;
            public bool disableFOW;
            public bool haveToKillClosestEnemiesToConquer;
            public bool loyalityLostOnFriendDeath;
            public bool LMBtoCastSpell = false;
            public bool skillUpgrading = true;
            public bool onlyProphetCanUpgradeSkills = true;
            public bool OnlyKillingByProphetGivesFaith;
            public bool convertingCitizensGivesMoney = true;
            [FormerlySerializedAs("prophetCanRessurect")] //Prophet can Resurrect
            public bool prophetCanResurrect = false;

            public bool membershipParticles = true;
            public bool particleOnMouseOver = true;
            public bool playerHasUnlockedAllSkillsAndRemoveCooldowns;
            public bool randomTalkingPersons = false;
            public bool photonNetwork;
            public bool showFloatingTexts;
            public bool showTutorial = true;
            public bool showQuestReceivedWindow;
            public bool showQuestFailedWindow;
            public bool showQuestSucceededWindow;
            public bool DISABLEconvertingOnEnemysTerritory = true;
            public bool smallUnitsShowHPBar;
            public bool worshipActivated;
            public bool leaveDeadBodies;
            public bool priestsBlocksConverting;
            public bool disableTypeCounters = true;
            public bool showTempoMeter;
            public bool showMovementPath;
            public bool showVideoWhenLoaded;
            public bool showCinemachineTracks = false;
            public bool UpdateInSingleObjectOptimization = true;
            public bool keepFormationAfterDoubleClick = true;
            public bool FogOfWarDynamicBlockers = false;
            public bool citizensCantMoveWhenNeutral = true;
            public bool rightMouseButtonCameraRotation;
            public bool deactivateUIPortraits;

            public bool AIResourcesHackIsOn;
            public bool AiHasUnlockedSkills = true;
            public bool AiHasUnlockedDogmas;
            public bool enableTooltips;
            public bool enableStatusVisualization;
            public bool yesButtonOnTheRight = true;
            public bool showGlossaryImages = true;
            public EMouseButtons actionExecutionButton;
            public bool exceptionsInMarqueeSelection;
            public bool shouldDropReferencPointAfterTime = true;
            public int rotationCompensationParameter;
            public bool shouldLogAIDecisions = true;
            public int autosaveSlotsNumber = 3;
            public float angularSpeed;
            public bool useFixedUpdateCamera = true;
            public bool enablePostProcessEffectDuringConquer;
            
            public float incomeHistoryInterval = 10f;

            /// <summary>
            /// These two are private and not serialized, so each load starts with fog enabled and
            /// no cached mission; FogOfWar refreshes both from the map settings.
            /// </summary>
            bool _fowEnabled = true;
            EMission? _mission = null;

            /// <summary>
            /// True only when the object exists, belongs to the local player's faction and the
            /// unlock-all flag is set, so other factions never pass this check.
            /// </summary>
            public bool NoCooldownsAndBlocksFor(OnMapObject onMapObject)
            {
                return onMapObject != null && onMapObject.IsLocalPlayerFaction &&
                       playerHasUnlockedAllSkillsAndRemoveCooldowns;
            }

            public bool FogOfWar
            {
                get
                {
                    // The disableFOW switch overrides everything, including the cached map value.
                    if (disableFOW)
                        return false;

                    // Without map settings the last cached value is returned, which is true before
                    // any map has been seen.
                    if (CGC.i.mapSettings != null)
                    {
                        EMission? tempMission = _mission;
                        // Refreshes when nothing is cached yet or the map's mission differs from
                        // the cached one. For example, moving from one mission to another rereads
                        // fogOfWarEnabled, but while the mission stays the same the cached value
                        // is returned even if the map's flag changes.
                        if (tempMission != CGC.i.mapSettings.mission || !tempMission.HasValue)
                        {
                            _mission = CGC.i.mapSettings.mission;
                            _fowEnabled = CGC.i.mapSettings.fogOfWarEnabled;
                        }
                    }

                    return _fowEnabled;
                }
            }
        }

        /// <summary>
        /// Layer masks are resolved only when shouldInitialize is set; otherwise the serialized
        /// masks are used as they are.
        /// </summary>
        private void Awake()
        {
            if (shouldInitialize)
            {
                layers.LayersInit();
            }
        }

        /// <summary>
        /// Each enable starts a new wait, so enabling the object again reloads the threat and gain
        /// factors once the descriptors are ready.
        /// </summary>
        private void OnEnable()
        {
            StartCoroutine(WaitForPrefabsManager());
        }

        private IEnumerator WaitForPrefabsManager()
        {
            // Read once when the coroutine starts, so GameFlowController.i and its PrefabsManager
            // must already exist at enable time; the loop then keeps polling this same descriptor
            // object.
            var mapObjectDescriptors = GameFlowController.i.PrefabsManager.onMapObjectDescriptors;
            // Waits until both sets report ready, because LoadThreatGainArrays writes into
            // descriptors that it looks up by type.
            while (!mapObjectDescriptors.buildingDescriptors.descriptorsReady ||
                   !mapObjectDescriptors.personDescriptors.DescriptorsReady)
            {
                // WaitForSeconds runs on scaled time, so a time scale of zero stalls this polling
                // loop.
                yield return new WaitForSeconds(0.1f);
            }
            
            // Runs once per enable, after both descriptor sets are ready; after this call the
            // coroutine ends.
            aiParameters.LoadThreatGainArrays(mapObjectDescriptors);
        }

        [Serializable]
        public class BarsSettings
        {
            public EBarsMode barsMode;
            /// <summary>
            /// MyBox shows this field in the inspector only when barsMode is Intervals; the value
            /// is still serialized in the other modes.
            /// </summary>
            [ConditionalField("barsMode", EBarsMode.Intervals)]
            public bool showBarsOnHover;
            [ConditionalField("barsMode", EBarsMode.Intervals)]
            public float hideInterval;
            public float lerpInterval = 0.3f;
            public float normalBarsWidth = 1f;
            public float characterBarsWidth = 1.75f;
        }

        [Serializable]
        public class AIParameters
        {
            [Serializable]
            public class DifficultyParameters
            {
                [Serializable]
                public class NonHumanPlayer
                {
                    public float skillUsageFrequency = 5f;
                }

                [Serializable]
                public class ComputerPlayer : NonHumanPlayer
                {
                    public float threatToForceRatioToAttack = 1.2f;
                    public float threatToForceRatioToRetreat = 0.8f;
                }

                public ComputerPlayer computerPlayer;
                public NonHumanPlayer nonHumanPlayer;

                /// <summary>
                /// Creates both nested settings so that instances built in code are never null;
                /// Unity's deserialization then replaces them with the saved values.
                /// </summary>
                public DifficultyParameters()
                {
                    computerPlayer = new ComputerPlayer();
                    nonHumanPlayer = new NonHumanPlayer();
                }
            }

            public DifficultyParameters difficultyParameters;
            public float reTargetCounterAttackDistanceThreshold = 30.0f;
            public float reTargetCounterAttackGainAdditionModifier = 0.5f;
            public float counterAttackTimeLimit = 60.0f;
            public SkirmishSettingController.PlayerSkirmishSetting aiVsAiSettings;
            public AiDifficulty[] aiDifficulties;
            public AiScenario[] aiScenario;
            public RulesTranslator rulesTranslator;
            public List<SquadRequestForSpecialization> squadRequestForSpecialization;

            public int armyBuildAnalyzeInterval;
            public int armyBuildAnalyzeMaxTime;

            public SkirmishSettingController.PlayerSkirmishSetting defaultPlayerSettings;

            /// <summary>
            /// Gives the same non-null guarantee for difficultyParameters when the object is
            /// constructed before or without deserialization.
            /// </summary>
            public AIParameters()
            {
                difficultyParameters = new DifficultyParameters();
            }

            /// <summary>
            /// Copies ThreatFactor and GainFactor from the sheet rows onto the matching person and
            /// building type descriptors, changing them in place. Rows with an Unknown or None
            /// person type, an Unknown building type, or no matching descriptor are skipped.
            /// Descriptors without a row keep whatever factors they already had, and when two rows
            /// name the same type the later row wins.
            /// </summary>
            public void LoadThreatGainArrays(OnMapObjectDescriptors onMapObjectDescriptors)
            {
                PersonDescriptors personDescriptors = onMapObjectDescriptors.personDescriptors;
                List<ThreatGainForPersonEntry> personEntries =
                    GameFlowController.i.PrefabsManager.sheetsData.threatGainForPersonData.Entries;
                // Person rows are applied first and building rows second; the two passes are
                // independent of each other.
                foreach (ThreatGainForPersonEntry entry in personEntries)
                {
                    EPersonType personType = entry.personType;
                    if (personType == EPersonType.Unknown || personType == EPersonType.None) continue;

                    PersonTypeDescriptor personTypeDescriptor = personDescriptors.FindByType(personType);
                    if (personTypeDescriptor == null) continue;

                    personTypeDescriptor.ThreatFactor = entry.threatFactor;
                    personTypeDescriptor.GainFactor = entry.gainFactor;
                }

                BuildingDescriptors buildingDescriptors = onMapObjectDescriptors.buildingDescriptors;
                List<ThreatGainForBuildingEntry> buildingEntries =
                    GameFlowController.i.PrefabsManager.sheetsData.threatGainForBuildingData.Entries;
                foreach (ThreatGainForBuildingEntry entry in buildingEntries)
                {
                    if (entry.buildingType == BuildingTypeDescriptor.TypesOfBuildings.Unknown) continue;

                    BuildingTypeDescriptor buildingTypeDescriptor = buildingDescriptors.FindByType(entry.buildingType);
                    if (buildingTypeDescriptor == null) continue;

                    buildingTypeDescriptor.ThreatFactor = entry.threatFactor;
                    buildingTypeDescriptor.GainFactor = entry.gainFactor;
                }
            }

            internal SquadRequestForSpecialization GetSquadRequestForSpecialization(ESquadSpecialization specialization)
            {
                // Returns the first entry whose specialization matches. When none matches,
                // List.Find returns the type's default value (null for a class), so callers must
                // handle that case.
                return squadRequestForSpecialization.Find(match => match.squadSpecialization == specialization);
            }
        }

        [Serializable]
        public class StateTimes
        {
            public float ConquerStateActive;
            public float ConvertStateActive;
            public float EarnStateActive;
            public float FightStateActive;
            public float PrayBuildingStateActive;
            public float PrayStateActive;
            public float TalkStateActive;
            public float TakeStateActive;
            public float BeingUpgradedStateActive;

            public float HideStateActive;
            public float ScanForHidenStateActive;

            public System.Reflection.FieldInfo[] fields;
        }

        [Serializable]
        public class Dialogs
        {
            public float oneLetterTime;
        }

        [Serializable]
        public class EconomyParameters
        {
            public int faithTempleIncome;
            public int moneyMineIncome;
            public int faithIncomeForKillingUnit;
            public int moneyIncomeForCitizenConvert;
            public int minLimitForUsingFaith;
            public int allyAutoConvertFaithLimit;
            public int prophetPassiveFaithGeneration = 1;
            public int baseCryptoCap = 5000;
            public int shereenHealingFaithCost = 5;
            public int worshipperHealingFaithCost = 5;
            public int faithAfterInstantConvert = 50;
        }

        [Serializable]
        public class HealthPoints
        {
            public float healingAroundBasePercentage = 5f;
        }

        [Serializable]
        public class PlayerOptionalVariables
        {
            public Quaternion CameraRotation;
            /// <summary>
            /// Range limits the inspector slider to 0.5–1.5 around the default of 1; values
            /// assigned from code are not clamped.
            /// </summary>
            [Range(0.5f, 1.5f)] public float CameraSpeed = 1f;
        }

        [Serializable]
        public class Distances
        {
            public float aggresionInfoDistance;
            public float attackingAproacherDistanceComputer;
            /// <summary>
            /// FormerlySerializedAs lets Unity load values stored under the older name into this
            /// field. Removing it makes assets that still use that name fall back to the default.
            /// </summary>
            [FormerlySerializedAs("attackingAproacherRetreatDistanceComputer")]
            public float attackingRetreatDistanceComputer;
            public float attackingAproacherDistanceHuman;
            [FormerlySerializedAs("attackingAproacherRetreatDistanceHuman")]
            public float attackingRetreatDistanceHuman;
            public float agressiveStrategyAproacherDistance;
            public float patrolStrategyApproachDistance = 25f;
            public float patrolStrategyRetreatDistance = 30f;
            public float distanceForAgressiveNotAtakingOrderedTarget;
            public float acceptableDistanceFromReferencePoint;
            /// <summary>
            /// Returns the square of the field, for example 3 gives 9, matching squared-length
            /// values such as Vector3.sqrMagnitude.
            /// </summary>
            public float SqrAcceptableDistanceFromReferencePoint => acceptableDistanceFromReferencePoint * acceptableDistanceFromReferencePoint;

            public bool acceptableDistanceFromRadius;
            public float reachedDestinationDistance = 2f;
            /// <summary>
            /// Uses the same squaring, so the default of 2 gives 4.
            /// </summary>
            public float SqrReachedDestinationDistance => reachedDestinationDistance * reachedDestinationDistance;

            public float reachedResourceHoloLocator = 2f;
            public float cameraStartingDistance;
            public float convertDistance;
            public float defaultInteractionActivate;
            public float earnDistance;
            public float healingAroundHq = 40f;
            public float prophetStickFightDistance;
            public float prayDistance;
            public float walkingAroundProphet;
            public float attackWhenFriendAttackedDistance;
            public float convertProtectionFromPriests;
            public int lerpingCameraMovementDistance;
            public float cyberdogApproachDistance = 10f;
            public float SqrCyberdogApproachDistance => cyberdogApproachDistance * cyberdogApproachDistance;
            public float cyberdogDetonationDistance = 10f;
            public float SqrCyberdogDetonationDistance => cyberdogDetonationDistance * cyberdogDetonationDistance;
            public float additionalInteractionDeactivationDistance = 3f;
            public float hideInCrowdDetectionDistance;
            public float SqrHideInCrowdDetectionDistance => hideInCrowdDetectionDistance * hideInCrowdDetectionDistance;
            public float talkingDistance;
            public float comeJoinTheFight;
            public float SqrComeJoinTheFight => comeJoinTheFight * comeJoinTheFight;
            public float conquereDistance;
            /// <summary>
            /// Fields with the sqr prefix are stored already squared and have no squaring property
            /// here.
            /// </summary>
            public float sqrUnitRoughlyStuck = 1600f;
            public float interactionDistanceForPlaningModifier;
            [FormerlySerializedAs("dropOrderdDirection")] public float sqrDropOrderdDistance;
            [FormerlySerializedAs("minSquaredDistanceToInitializeEnemyPersonObject")]
            public float sqrMinDistanceToInitializeEnemyPersonObject;
            public float minDistanceForLineOfSightCheck;
            public float alertedAreaDistance = 20f;
            public float SqrAlertedAreaDistance => alertedAreaDistance * alertedAreaDistance;
            public float retreatAlertedAreaDistance = 25f;
            public float SqrRetreatAlertedAreaDistance => retreatAlertedAreaDistance * retreatAlertedAreaDistance;
            public float undergroundSpawnRange = 30f;
            public float holdingPositionNearHqDistance = 5f;
            public float SqrHoldingPositionNearHqDistance => holdingPositionNearHqDistance * holdingPositionNearHqDistance;
            public float squadConsolidationThresholdMin = 80f;
            public float SqrSquadConsolidationThresholdMin => squadConsolidationThresholdMin * squadConsolidationThresholdMin;
            public float AtackingWavesApproachWaypointDistance;
        }

        [Serializable]
        public class TimePeriods
        {
            public float decreaseConvertTime;
            public float MineMoneyIncome;
            public float PassiveHealInterval;
            public float TempleFaithIncome;
            public float receiveHealUnderHQAfterTime;
            public float tempoMeterInterval;
            public float tutorialShowDelay = 1f;
            public double maxDoubleClickInterval = 0.2;
            public float timeToDestroyCorpse;
            public float fullyHealedParticleDelay = 3f;
            public float battleCryDelay;
            public float faithRelease = 10f;
            public float prophetPassiveFaith = 1f;
            public float skillAutoCastInterval;
            public float hooveringDelayForOrders;
            public float waitBeforeGoToTheBuilding = 10f;
            public float capReachedBlinkInterval;
            public float maxBuildingConquer;
            public float hqHealInterval = 10f;
            public float beingAttackedInterval = 5f;
            public float alertedAreaLifeTime = 5f;
            public float populationLimitReachedSound = 60f;
            public float timeChangeSpeed = 10f;
            public float slowMotionTimeScale = 0.1f;
            public float glossaryNotification = 3f;
            public float idleQuestPanel = 3f;
            public float labelLerp = 0.5f;
            public float detailResourceLerp = 0.5f;
            public float aiWaitForOpportunity = 10f;
            public float lazyTryToSetDestination = 0.5f;
            public float defeatScreenAfterDestroyHqDelay = 3f;
            public float defeatScreenDefaultDelay = 2f;
        }

        [Serializable]
        public class PersonStatistics
        {
            [Serializable]
            public class Mods
            {
                public float converting;
                public float conquering;
                public float damage;

                public float speed;
            }

            public Mods mods;
            public int baseCultLimit;
            public float decreaseConvertingRate;
            public int PassiveHealthGain;
            public float animationSpeed = 2;
            public int buildingsUpgareLimit;

            public int angularSpeedOnForcedMovement = 10;
            public int amountOfLoaylityLostOnFriendsDeath;
            public float lowFaithVoiceoverTreshold = 30f;
            public float lowFaithVoiceoverRepeatWait = 30f;

            public int wayPointSpawnLimit = 3;
            public int prophetsPopulationBoost;
        }

        [Serializable]
        public class BuildingStatistics
        {
            public int maxConquerersCount;
        }

        [Serializable]
        public class Colors
        {
            [Serializable]
            public class MapPointers
            {
                public Color unselectedNeutral;
                public Color selectedNeutral;

                public Color unselectedRed;
                public Color selectedRed;

                public Color unselectedBlue;
                public Color selectedBlue;
            }

            [Serializable]
            public class HealthbarColors
            {
                public Color colorRed;
                public Color colorBlue;
                public Color colorNeutral;
            }

            [Serializable]
            public class PopupPanelColors
            {
                public Color locked;
                public Color whiteText;
                public Color grayText;
            }

            [Serializable]
            public class OutlineColors
            {
                public Color ally;
                public Color neutral;
                public Color enemy;
            }

            [Serializable]
            public class SelectedParticleColors
            {
                public Color playerPurpleColor;
                public Color playerNeutralColor;
                public Color playerGreenColor;
            }

            [Serializable]
            public class OnMouseOverParticleColors
            {
                public Color playerPurpleColor;
                public Color playerNeutralColor;
                public Color playerGreenColor;
            }

            [Serializable]
            public class SkillIndicators
            {
                public Color inRangeColor;
                public Color rocketLaunchInRangeColor;
                public Color rocketLaunchOutOfRangeColor;
                public Color outsideRangeColor;
                public Color unitsRangeColor = Color.red;
                public Color blastRadiusIndicator = Color.red;
            }
            
            public SelectedParticleColors selectedParticleColors;
            public OnMouseOverParticleColors onMouseOverParticleColors;
            public OutlineColors outlineColors;
            public MapPointers mapPointers;
            public HealthbarColors healthbars;
            public PopupPanelColors popupPanelColors;
            public Color colorBlue;
            public Color colorRed;
            public Color neutralBuildings;
            public Color selectCol;
            public Color alliedColor;
            public Color moneyColor;
            public Color faithColor;
            public Color purpleMembershipColor;
            public Color neutralMembershipColor;
            public Color greenMembershipColor;
            public SkillIndicators skillIndicators;
        }

        [Serializable]
        public class LevelUpVariables
        {
            public int bonusCharizma;
            public int bonusCharizmaProphet;
            public int bonusHealth;
            public int bonusHealthProphet;
            public int bonusSpeedProphet;
            public int bonusStrength;
            public int bonusStrengthProphet;
            public int faithAmountGrowth;
            public float expForConvert;
            public float expForKill;
            public float expNeededForLevelUpWhichIsMultiplyByLevelNumber;
        }

        [Serializable]
        public class Sizes
        {
            public float ascendantOneMembershipParticleScale;
            public float AOAndWMSelectParticleScale;
            public float AOAndWMSelectProjectorParticleScale;
            public float AOAndWMFakeShadowScale;
            public float ascendantOneOMOParticleScale;
            public float prophetSelectParticleScale;
            public float prophetOMOParticleScale;
            public float defenderSelectParticleScale;
            public float defenderOMOParticleScale;
            public float penitentSelectParticleScale;
            public float penitentOMOParticleScale;
        }

        [Serializable]
        public class Layers
        {
            public LayerMask floor;
            public LayerMask florPieces;
            public LayerMask persons;
            public LayerMask specialBuildings;
            public LayerMask RecieveDirectionalLight;
            public LayerMask cameraCollider;

            /// <summary>
            /// LayersInit does not touch this mask, so it keeps its initializer or inspector value;
            /// the integer initializer converts to a LayerMask implicitly.
            /// </summary>
            public LayerMask blockingLayers = 0x0040C000; //obstacles

            /// <summary>
            /// Each mask is looked up by layer name. NameToLayer returns -1 when the project has no
            /// such layer; in that case an error is logged and the mask falls back to a fixed layer
            /// index. GetMask sets one bit per layer, so a floor layer at index 9 gives 1 &lt;&lt;
            /// 9 = 512. Note that florPieces is filled from the layer named Regions.
            /// </summary>
            public void LayersInit()
            {
                if (LayerMask.NameToLayer("floor") != -1)
                    floor = LayerMask.GetMask("floor");
                else
                {
                    Debug.LogError("floor layer not found, assigning 9 by default");
                    // The fallback turns the index back into whatever name that slot holds, so the
                    // mask follows the project's layer at index 9 rather than a layer named floor.
                    floor = LayerMask.GetMask(LayerMask.LayerToName(9));
                }

                if (LayerMask.NameToLayer("Regions") != -1)
                    florPieces = LayerMask.GetMask("Regions");
                else
                {
                    Debug.LogError("florPieces layer not found, assigning 12 by default");
                    florPieces = LayerMask.GetMask(LayerMask.LayerToName(12));
                }

                if (LayerMask.NameToLayer("Persons") != -1)
                    persons = LayerMask.GetMask("Persons");
                else
                {
                    Debug.LogError("Persons layer not found, assigning 16 by default");
                    persons = LayerMask.GetMask(LayerMask.LayerToName(16));
                }

                if (LayerMask.NameToLayer("SpecialBuildings") != -1)
                    specialBuildings = LayerMask.GetMask("SpecialBuildings");
                else
                {
                    Debug.LogError("SpecialBuildings layer not found, assigning 17 by default");
                    specialBuildings = LayerMask.GetMask(LayerMask.LayerToName(17));
                }

                // This layer name contains a space and must match the project's layer name
                // exactly.
                if (LayerMask.NameToLayer("Recieve DirectionalLight") != -1)
                    RecieveDirectionalLight = LayerMask.GetMask("Recieve DirectionalLight");
                else
                {
                    Debug.LogError("Recieve DirectionalLight layer not found, assigning 20 by default");
                    RecieveDirectionalLight = LayerMask.GetMask(LayerMask.LayerToName(20));
                }

                if (LayerMask.NameToLayer("CameraCollider") != -1)
                    cameraCollider = LayerMask.GetMask("CameraCollider");
                else
                {
                    Debug.LogError("CameraCollider layer not found, assigning 31 by default");
                    // Index 31 is the last of Unity's 32 layers.
                    cameraCollider = LayerMask.GetMask(LayerMask.LayerToName(31));
                }
            }
        }

        [Serializable]
        public class CameraParameters
        {
            public float cameraZoomClose = 45;
            public float cameraZoomFar = 75;
            public float cameraZoomStart = 70;
            public float onWhatPercentageCameraStartsSitting = 30;
            public float maxAngleChangeInCameraSitting = -20;
            public float minimapOffsetMultiplier = 1;
        }

        [Serializable]
        public class SettingsParameters
        {
            public float minMouseEdgeScrollingSpeed = 1f;
            public float maxMouseEdgeScrollingSpeed = 20f;
            public float minBrightness = -3f;
            public float maxBrightness = 3f;
            public float minContrast = -50f;
            public float maxContrast = 50f;
        }

        [Serializable]
        public class DebugParameters
        {
            public int customInt;
            public float customFloat;
            public float customFloat2;

            public bool pathRequestErrors;
            /// <summary>
            /// Shown in the inspector only while pathRequestErrors is checked.
            /// </summary>
            [ConditionalField("pathRequestErrors")]
            public int pathRequestErrorThreshold;
            public bool shouldSpawnDestinationSpheres;
            /// <summary>
            /// Shown in the inspector only while shouldSpawnDestinationSpheres is checked.
            /// </summary>
            [ConditionalField("shouldSpawnDestinationSpheres")]
            public float sphereDespawnTime = 1.0f;
        }
    }
}
