/*
 * Acts as the central inspector-filled store of descriptor collections and asset groups and, when
 * shouldInitialize is set, bootstraps them at scene start. Awake registers the person, building,
 * action, dogma, modifier, destructible and faction descriptors and builds the interaction matrix;
 * Start then hands achievement ids, stat ids, stat thresholds and a set of exempt achievements to
 * the achievements manager. The lookup helpers search the descriptor collections, so their results
 * depend on registration having run. The remaining fields are plain references that other code
 * reads directly.
 */
using System;
using System.Collections.Generic;
using Cult.AI;
using UnityEngine;
using RentaTro;
using RentaTro.AchievementsAndLeaderboards;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Cult
{
    /// <summary>
    /// MonoBehaviour that exposes the asset groups declared in the other classes as inspector
    /// sections.
    /// </summary>
    public class PrefabsManager : MonoBehaviour
    {
        /// <summary>
        /// Holds the person and building descriptor lists used by Awake and by both lookup methods.
        /// </summary>
        public OnMapObjectDescriptors onMapObjectDescriptors;

        [Space(10)]
        [SerializeField]
        public ActionDescriptors actionDescriptors;

        [Space(10)]
        [SerializeField]
        public DogmaDescriptors dogmaDescriptors;

        [Space(10)]
        [SerializeField]
        public FactionDescriptors factionDescriptors;

        [Space(10)]
        [SerializeField]
        public ModifierDescriptors modifierDescriptors;

        [Space(10)]
        [SerializeField]
        public DestructibleDescriptors destructibleDescriptors;

        /// <summary>
        /// Space only adds a gap in the inspector layout; it has no effect at runtime.
        /// </summary>
        [Space(10)]
        public AbilitiesEffects AbilitiesEffects;
        public Other Other;
        public ParticleClass Particles;
        public SpritesClass Sprites;

        [SerializeField]
        public Szyki szyki;
        public CursorTextures cursorTextures;
        public UnitPointers unitPointers;

        public UIObjects UI;
        public Materials Materials;
        public Decals Decals;

        /// <summary>
        /// The nested group of indicator references and person prefabs; this manager only stores
        /// it.
        /// </summary>
        public ObjectsToCreateIfNeeded objectsToCreateIfNeeded;
        /// <summary>
        /// Serialized list of credits rows built from CreditsEntry.
        /// </summary>
        public List<CreditsEntry> creditsData;

        /// <summary>
        /// Gates both the Awake registration and the Start achievement setup; with it false neither
        /// step runs and nothing here registers descriptors.
        /// </summary>
        public bool shouldInitialize;

        /// <summary>
        /// Plain references to post-process profiles and sheets data; nothing in this class reads
        /// them.
        /// </summary>
        public PostProcessProfiles postProcessProfiles;
        public SheetsData sheetsData;

        /// <summary>
        /// Not cached: each read calls FindAllPromotingUnitTypes again.
        /// </summary>
        internal IEnumerable<EPersonType> PromotingUnitsTypes
        {
            get
            {
                return actionDescriptors.FindAllPromotingUnitTypes();
            }
        }

        /// <summary>
        /// Verbatim string literal, so each line break and blank line in the source is part of the
        /// returned text; it is returned as is, without translation.
        /// </summary>
        public string BetaPopupContent
        {
            get
            {
                return
@"Thank you for taking part in Re-Legion Skirmish Closed Beta!

It means a lot to us that you decided to take your time to test this new mode. We really want to hear what you think and act on the feedback provided by you and other testers to release the best Skirmish we can.

We created a special forum on Steam so we can communicate efficiently. You can find it under “LEAVE FEEDBACK” button.

Please let us know as soon as you find something worth mentioning so we can prepare hotfixes that will let us test new ideas during the beta.

Thank you for your support and have fun!";
            }
        }

        /// <summary>
        /// Awake runs before any Start in the same scene load, so descriptors registered here are
        /// in place before this component's Start and before other components' Start methods look
        /// them up.
        /// </summary>
        void Awake()
        {
            if (shouldInitialize)
            {
                // Person and building lists are added before BuildInteractionsMatrix, which runs
                // on the same onMapObjectDescriptors object; keep that order when adding new
                // on-map descriptor kinds.
                onMapObjectDescriptors.personDescriptors.Add();
                onMapObjectDescriptors.buildingDescriptors.Add();
                onMapObjectDescriptors.BuildInteractionsMatrix();
                actionDescriptors.Add();
                dogmaDescriptors.Add();
                modifierDescriptors.Add();
                // InitializeDescriptors is called right after the modifier Add, the only
                // collection here with a second setup step.
                modifierDescriptors.InitializeDescriptors();
                destructibleDescriptors.Add();
                factionDescriptors.Add();
            }
        }

        /// <summary>
        /// Runs only on initializing instances and needs the achievements manager instance to exist
        /// by the time Start is called.
        /// </summary>
        private void Start()
        {
            if (shouldInitialize)
            {
                AchievementsAndLeaderboardsManager achievementsManager = RentaTroManager.instance.achievements;
                
                // Maps each achievement enum value to its string id for the achievements manager.
                // A duplicate key in this collection initializer throws ArgumentException when
                // Start runs, since the initializer calls Dictionary.Add.
                Dictionary<EAchievement, string> achievements = new Dictionary<EAchievement, string>()
                {
                    {EAchievement.FirstFollower, "FIRST_FOLLOWER"},
                    {EAchievement.CompleteMission1, "REVELATION"},
                    {EAchievement.CompleteMission2, "DOMINION_OF_THE_PROPHET"},
                    {EAchievement.CompleteMission3, "PURITY_THROUGH_BLOOD"},
                    {EAchievement.CompleteMission4, "SURVIVAL_OF_THE_FITTEST"},
                    {EAchievement.CompleteMission5, "PRICE_OF_HERESY"},
                    {EAchievement.CompleteMission6, "THOUGHT_INJECTION_2_0"},
                    {EAchievement.CompleteMission7, "SACRIFICIAL_LAMB"},
                    {EAchievement.CompleteMission8, "BROTHERS_BLOOD"},
                    {EAchievement.CompleteMission9, "BRAVE_NEW_WORLD"},
                    {EAchievement.ReachedPopulationLimit, "NEED_ADDITIONAL_PYLONS"},
                    {EAchievement.HackedFirstBuilding, "HACKING_101"},
                    {EAchievement.HackAllBuildings, "HACKERMAN"},
                    {EAchievement.DestroyEnemySanctuary, "NO_REST_FOR_THE_WICKED"},
                    {EAchievement.HackEnemyBuilding, "YOURS_SHALL_BE_MINE"},

                    {EAchievement.Cyberocultist, "CYBEROCULTIST"},
                    {EAchievement.Neuromistic, "NEUROMISTIC"},
                    {EAchievement.Cryptolegislator, "CRYPTOLEGISLATOR"},
                    {EAchievement.AmIAHereticNow, "AM_I_A_HERETIC_NOW"},

                    {EAchievement.ProtectFibonacci, "PROTECTOR_OF_THE_OPRESSED"},
                    {EAchievement.SubdueFibonacci, "FREEDOM_THROUGH_SERVITUDE"},
                    {EAchievement.ResurrectInClones, "ETERNAL_SERVITUDE"},
                    {EAchievement.ResurrectInFollowers, "HOSTILE_TAKEOVER"},

                    {EAchievement.KillSmoothie, "ALL_YOUR_DRUGS_BELONG_TO_US"},
                    {EAchievement.ShowMercySmoothie, "MERCY_FOR_THE_WICKED"},
                    {EAchievement.ShowMercyHeretic, "PEACE_AMONG_RELIGIONS"},
                    {EAchievement.KillHeretic, "THERE_CAN_ONLY_BE_ONE"},
                    
                    {EAchievement.AllowShereenToGo, "GO_FORTH_MY_CHILD"},
                    {EAchievement.ForbidShereenToGo, "MY_WILL_BE_DONE"},

                    {EAchievement.Mission3WithoutPromotes, "SHEPPARD_OF_THE_PEOPLE"},

                    {EAchievement.KillEachTypeOfUnit, "WARMONGER"},

                    {EAchievement.KillAllDrugDealers, "ULTIMATE_PROHIBITION"},
                    {EAchievement.KillAllBlasphemers, "ULTIMATE_HEGEMONY"},

                    {EAchievement.FaithGenerated_10M, "FAITH_OF_MILLIONS"},
                    {EAchievement.MoneyGathered_10M, "I_WORSHIP_ONLY_CREDITS"},

                    {EAchievement.FaithSpent_666k, "GODS_CURRENCY"},
                    {EAchievement.MoneySpent_666k, "UNHOLY_EXPENSES"},

                    {EAchievement.PromotedFanatics_1k, "ARMY_OF_GOD"},
                    {EAchievement.PromotedPurifiers_500, "HOLLOW_POINT_FAITH"},
                    {EAchievement.PromotedPreachers_500, "MY_WORD_WILL_BE_HEARD"},
                    {EAchievement.PromotedWorshipers_500, "IN_THE_SERVICE_OF_GOD"},
                    {EAchievement.PromotedPenitents_300, "ONLY_THE_PENITENT_MAN_WILL_PASS"},
                    {EAchievement.PromotedMartyrs_300, "I_AM_THE_FIRESTARTER"},
                    {EAchievement.PromotedAscendedOnes_100, "IRON_MAIDENS"},

                    {EAchievement.KilledEnemies_250, "REVOLUTION_HAS_BEGUN"},
                    {EAchievement.KilledEnemies_1k, "NON_SHALL_STAND_IN_MY_WAY"},

                    {EAchievement.ConvertedCivilians_100, "FOLLOW_THE_LEADER"},
                    {EAchievement.ConvertedCivilians_1k, "SUBSCRIBE_TO_MY_TEACHINGS"},

                    {EAchievement.ConvertedEnemies_125, "HELPING_THE_MISGUIDED"},
                    {EAchievement.ConvertedPissingCitizens_10, "HOT_STREAM_OF_FAITH"}
                };
                
                // Registered first; every achievement used as a threshold target below also
                // appears in this map.
                achievementsManager.AddAchievements(achievements);

                // Maps each tracked stat to its string id; every stat that has thresholds below is
                // listed here too.
                Dictionary<EStats, string> stats = new Dictionary<EStats, string>()
                {
                    {EStats.FaithGenerated, "FAITH_GENERATED"},
                    {EStats.MoneyGathered, "MONEY_GENERATED"},
                    {EStats.MoneySpent, "MONEY_SPENT"},
                    {EStats.FaithSpent, "FAITH_SPENT"},

                    {EStats.PromotedFanatics, "FANATICS_ANNOINTED"},
                    {EStats.PromotedPurifiers, "PURIFIERS_ANNOINTED"},
                    {EStats.PromotedPreachers, "PREACHERS_ANNOINTED"},
                    {EStats.PromotedWorshipers, "WORSHIPERS_ANNOINTED"},
                    {EStats.PromotedPenitents, "PENITENTS_ANNOINTED"},
                    {EStats.PromotedMartyrs, "MARTYRS_ANNOINTED"},
                    {EStats.PromotedAscendedOnes, "AOS_ANNOINTED"},

                    {EStats.KilledEnemies, "ENEMIES_KILLED"},

                    {EStats.ConvertedCivilians, "CITIZENS_CONVERTED"},
                    {EStats.ConvertedEnemies, "ENEMIES_CONVERTED"},
                    {EStats.ConvertedPissingCitizens, "PISSING_CITIZENS_CONVERTED"}
                };
                
                achievementsManager.AddStats(stats);

                // Gives each stat its threshold achievements; the number in each achievement name
                // matches its threshold, for example MoneySpent_666k pairs with 666000 and
                // FaithGenerated_10M with 10000000.
                Dictionary<EStats, StatsAchievement[]> statsAchievements = new Dictionary<EStats, StatsAchievement[]>()
                {
                    {EStats.FaithGenerated, new [] {new StatsAchievement(EAchievement.FaithGenerated_10M, 10000000)}},
                    {EStats.MoneyGathered, new [] {new StatsAchievement(EAchievement.MoneyGathered_10M, 10000000)}},

                    {EStats.MoneySpent, new [] {new StatsAchievement(EAchievement.MoneySpent_666k, 666000)}},
                    {EStats.FaithSpent, new [] {new StatsAchievement(EAchievement.FaithSpent_666k, 666000)}},

                    {EStats.PromotedFanatics, new [] {new StatsAchievement(EAchievement.PromotedFanatics_1k, 1000)}},
                    {EStats.PromotedPurifiers, new [] {new StatsAchievement(EAchievement.PromotedPurifiers_500, 500)}},
                    {EStats.PromotedPreachers, new [] {new StatsAchievement(EAchievement.PromotedPreachers_500, 500)}},
                    {EStats.PromotedWorshipers, new [] {new StatsAchievement(EAchievement.PromotedWorshipers_500, 500)}},
                    {EStats.PromotedPenitents, new [] {new StatsAchievement(EAchievement.PromotedPenitents_300, 300)}},
                    {EStats.PromotedMartyrs, new [] {new StatsAchievement(EAchievement.PromotedMartyrs_300, 300)}},
                    {EStats.PromotedAscendedOnes, new [] {new StatsAchievement(EAchievement.PromotedAscendedOnes_100, 100)}},

                    {EStats.KilledEnemies, new [] {new StatsAchievement(EAchievement.KilledEnemies_250, 250), new StatsAchievement(EAchievement.KilledEnemies_1k, 1000)}},

                    {EStats.ConvertedCivilians, new [] {new StatsAchievement(EAchievement.ConvertedCivilians_100, 100), new StatsAchievement(EAchievement.ConvertedCivilians_1k, 1000)}},
                    {EStats.ConvertedEnemies, new [] {new StatsAchievement(EAchievement.ConvertedEnemies_125, 125)}},
                    {EStats.ConvertedPissingCitizens, new [] {new StatsAchievement(EAchievement.ConvertedPissingCitizens_10, 10)}}
                };
                
                achievementsManager.AddStatsDependentAchievements(statsAchievements);

                // Four achievements passed as a set to AddAlreadyUnlockedLogExceptions; a HashSet
                // collapses any repeated entry.
                HashSet<EAchievement> achievementsAlreadyUnlockedFromTheStart = new HashSet<EAchievement>()
                {
                   EAchievement.FirstFollower, EAchievement.ReachedPopulationLimit, EAchievement.HackedFirstBuilding, EAchievement.HackEnemyBuilding
                };

                achievementsManager.AddAlreadyUnlockedLogExceptions(achievementsAlreadyUnlockedFromTheStart);
            }
        }

        /// <summary>
        /// Returns the glossary descriptor for a person by PersonType or for a building by
        /// BuildingType; any other OnMapObject, or null, yields null.
        /// </summary>
        internal BaseDescriptor FindOnMapObjectDescriptorForGlossary(OnMapObject onMapObject)
        {
            BaseDescriptor descriptor = null;
            // The person test comes first, and the building test runs only when it fails.
            PersonObject personObject = onMapObject as PersonObject;

            if (personObject != null)
            {
                descriptor = onMapObjectDescriptors.personDescriptors.FindByType(personObject.PersonType);
            }
            else
            {
                Building building = onMapObject as Building;

                if (building != null)
                {
                    descriptor = onMapObjectDescriptors.buildingDescriptors.FindByType(building.BuildingType);
                }
            }

            return descriptor;
        }

        /// <summary>
        /// Searches person, building, dogma, faction and action descriptors in that order and
        /// returns the first non-null match, so a technical name present in several collections
        /// resolves to the earliest one; modifier and destructible descriptors are not searched.
        /// </summary>
        public BaseDescriptor FindDescriptorByTechnicalName(string technicalName)
        {
            BaseDescriptor descriptor = onMapObjectDescriptors.personDescriptors.FindDescriptorByTechnicalName(technicalName);

            if (descriptor != null)
            {
                return descriptor;
            }

            descriptor = onMapObjectDescriptors.buildingDescriptors.FindDescriptorByTechnicalName(technicalName);

            if (descriptor != null)
            {
                return descriptor;
            }

            descriptor = dogmaDescriptors.FindDescriptorByTechnicalName(technicalName);

            if (descriptor != null)
            {
                return descriptor;
            }

            descriptor = factionDescriptors.FindDescriptorByTechnicalName(technicalName);

            if (descriptor != null)
            {
                return descriptor;
            }

            descriptor = actionDescriptors.FindDescriptorByTechnicalName(technicalName);

            if (descriptor != null)
            {
                return descriptor;
            }

            // Reached only when all five searches return null.
            return null;
        }

        /// <summary>
        /// Serializable row for the credits list with three text fields.
        /// </summary>
        [Serializable]
        public class CreditsEntry
        {
            public string company, position, person;

            public CreditsEntry(string company, string position, string person)
            {
                this.company = company;
                this.position = position;
                this.person = person;
            }
        }
    }

}
