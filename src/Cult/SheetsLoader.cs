/*
 * Copies balancing values from imported sheet rows into game descriptors, mission settings and
 * mechanics parameters. Each Load...Descriptors method treats row 0 as a header, parses column 0
 * into an enum value, fetches the matching descriptor and writes parsed cells into it. When asked,
 * it calls the collection's Clear after the loop. LoadEconomy instead reads every row as a key in
 * column 0 with its value in column 1, and sends keys of the form Prefix_Mission to
 * EconomyPerMission. The static importingAll flag is shared with GoogleSheetsHelper, whose
 * ResetStatus clears it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cult.Helper;
using GoogleSheetsToUnity;
using UnityEngine;

namespace Cult
{
    public class SheetsLoader
    {
        public const string SCENARIOS_SHEET = "SCENARIOS_SHEET_ID";
        public const string THREAT_GAIN_SHEET = "THREAT_GAIN_SHEET_ID";
        public const string MECHANICS_SHEET = "MECHANICS_SHEET_ID";
        public const string SKIRMISH_MATRIX_SHEET = "SKIRMISH_MATRIX_SHEET_ID";
        public const string DIFFICULTIES_SHEET = "DIFFICULTIES_SHEET_ID";
        public const string ECONOMY_SHEET = "ECONOMY_SHEET_ID";

        /// <summary>
        /// Shared import flag; GoogleSheetsHelper.ResetStatus sets it back to false.
        /// </summary>
        public static bool importingAll;

        public static bool savingToJson;

        /// <summary>
        /// Column 0 must spell an EPersonType member exactly, or Enum.Parse throws and the
        /// remaining rows are not applied. Columns 0 to 2 are dropped before the statistics are
        /// read, so the statistics list starts at sheet column 3.
        /// </summary>
        public static void LoadUnitsDescriptors(List<RowData> loadedData, PersonDescriptors personDescriptors, bool clearDescriptorsList = true)
        {
            for (int i = 1; i < loadedData.Count; ++i)
            {
                var dataRow = loadedData[i].cells;
                var type = (EPersonType)Enum.Parse(typeof(EPersonType), dataRow[0].value);
                var descriptor = personDescriptors.FindByType(type);
                // Copying the cells keeps RemoveRange from shortening the list held by the
                // caller's RowData.
                var rowCells = new List<GSTU_Cell>(dataRow);
                rowCells.RemoveRange(0, 3);
                var stringList = rowCells.Select(cell => cell.value).ToList();
                descriptor.personsStatistics.LoadStatisticsFromSheet(stringList);
                // Index 16 counts from after the three dropped columns, so it is sheet column 19.
                // A comma is swapped for a dot and the value parsed with the invariant culture,
                // so "0.5" and "0,5" both read as one half whatever the machine's culture.
                var parsableDamageServicePercent = stringList[16].Replace(',', '.');
                descriptor.damageDealingAttackTimePercentage = float.Parse(parsableDamageServicePercent, CultureInfo.InvariantCulture);
            }

            // Clear runs only after every row has been looked up and written, so the lookups in
            // the loop all happen before it.
            if (clearDescriptorsList)
            {
                personDescriptors.Clear();
            }
        }

        /// <summary>
        /// Same layout as the unit loader: enum name in column 0, three leading columns dropped,
        /// and the rest handed to the modifier statistics.
        /// </summary>
        public static void LoadModifiersDescriptors(List<RowData> loadedData, ModifierDescriptors modifierDescriptors, bool clearDescriptorsList = true)
        {
            for (int i = 1; i < loadedData.Count; ++i)
            {
                var dataRow = loadedData[i].cells;
                var type = (ModifierDescriptor.EModifierType)Enum.Parse(typeof(ModifierDescriptor.EModifierType), dataRow[0].value);
                var descriptor = modifierDescriptors.FindByType(type);
                var rowCells = new List<GSTU_Cell>(dataRow);
                rowCells.RemoveRange(0, 3);
                var stringList = rowCells.Select(cell => cell.value).ToList();
                descriptor.modifiedStatistics.LoadStatisticsFromSheet(stringList);
            }

            if (clearDescriptorsList)
            {
                modifierDescriptors.Clear();
            }
        }

        /// <summary>
        /// Unlike the other loaders, this one passes the whole row to LoadDataFromSheet, type name
        /// in column 0 included. Its index 0 is therefore the action name rather than the first
        /// statistic.
        /// </summary>
        public static void LoadActionsDescriptors(List<RowData> loadedData, ActionDescriptors actionDescriptors, bool clearDescriptorsList = true)
        {
            for (int i = 1; i < loadedData.Count; ++i)
            {
                var dataRow = loadedData[i].cells;
                var type = (ActionBase.PossibleActions)Enum.Parse(typeof(ActionBase.PossibleActions), dataRow[0].value);
                var descriptor = actionDescriptors.FindByType(type);
                var stringList = dataRow.Select(cell => cell.value).ToList();
                descriptor.LoadDataFromSheet(stringList);
            }

            if (clearDescriptorsList)
            {
                actionDescriptors.Clear();
            }
        }

        public static void LoadDogmasDescriptors(List<RowData> loadedData, DogmaDescriptors dogmaDescriptors, bool clearDescriptorsList = true)
        {
            for (int i = 1; i < loadedData.Count; ++i)
            {
                var dataRow = loadedData[i].cells;
                var type = (Dogma.PossibleDogmas)Enum.Parse(typeof(Dogma.PossibleDogmas), dataRow[0].value);
                var descriptor = dogmaDescriptors.FindByType(type);
                var rowCells = new List<GSTU_Cell>(dataRow);
                // Only two leading columns are dropped here, so the statistics start at sheet
                // column 2.
                rowCells.RemoveRange(0, 2);
                var statistics = rowCells.Select(cell => cell.value).ToList();
                descriptor.upgradeStatistics.LoadStatisticsFromSheet(statistics);
                // Costs are read from the untrimmed row, so 18 and 19 are sheet columns; in the
                // trimmed statistics list they sit at 16 and 17.
                var investedFaith = int.Parse(dataRow[18].value);
                var investedCrypto = int.Parse(dataRow[19].value);
                descriptor.ImportCosts(investedFaith, investedCrypto);
            }

            if (clearDescriptorsList)
            {
                dogmaDescriptors.Clear();
            }
        }

        /// <summary>
        /// Hit points come from column 3 for every building type, and only Mine and Temple rows are
        /// also read for per-level values. int.Parse throws FormatException on an empty or
        /// non-numeric cell, which stops the import at that row.
        /// </summary>
        public static void LoadBuildingDescriptors(List<RowData> loadedData, BuildingDescriptors buildingDescriptors, bool clearDescriptorsList = true)
        {
            for (int i = 1; i < loadedData.Count; ++i)
            {
                var dataRow = loadedData[i].cells;
                var type = (BuildingTypeDescriptor.TypesOfBuildings)Enum.Parse(typeof(BuildingTypeDescriptor.TypesOfBuildings), dataRow[0].value);
                var descriptor = buildingDescriptors.FindByType(type);
                descriptor.hp = int.Parse(dataRow[3].value);
                if (type == BuildingTypeDescriptor.TypesOfBuildings.Mine || type == BuildingTypeDescriptor.TypesOfBuildings.Temple)
                {
                    LoadResourceBuildingsData(descriptor, dataRow);
                }
            }

            if (clearDescriptorsList)
            {
                buildingDescriptors.Clear();
            }
        }

        /// <summary>
        /// Columns 4 to 12 hold three values for each of three levels, grouped by value. Level
        /// First takes columns 4, 7 and 10, Second takes 5, 8 and 11, and Third takes 6, 9 and 12.
        /// </summary>
        private static void LoadResourceBuildingsData(BuildingTypeDescriptor buildingDescriptor, List<GSTU_Cell> rowCells)
        {
            var firstLevelResBldDescriptor = buildingDescriptor.GetResourceBuildingDescriptor(OnMapObject.ELevel.First);
            firstLevelResBldDescriptor.LoadData(int.Parse(rowCells[4].value), int.Parse(rowCells[7].value), int.Parse(rowCells[10].value));

            var secondLevelResBldDescriptor = buildingDescriptor.GetResourceBuildingDescriptor(OnMapObject.ELevel.Second);
            secondLevelResBldDescriptor.LoadData(int.Parse(rowCells[5].value), int.Parse(rowCells[8].value), int.Parse(rowCells[11].value));

            var thridLevelResBldDescriptor = buildingDescriptor.GetResourceBuildingDescriptor(OnMapObject.ELevel.Third);
            thridLevelResBldDescriptor.LoadData(int.Parse(rowCells[6].value), int.Parse(rowCells[9].value), int.Parse(rowCells[12].value));
        }

        /// <summary>
        /// Columns 1 to 5 hold hit points, damage, range, chain explosion delay and decal despawn
        /// time. The descriptor is fetched with Find rather than FindByType.
        /// </summary>
        public static void LoadDestructiblesDescriptors(List<RowData> loadedData, DestructibleDescriptors destructiblesDescriptors, bool clearDescriptorsList = true)
        {
            for (int i = 1; i < loadedData.Count; ++i)
            {
                var dataRow = loadedData[i].cells;
                var type = (DestructableObject.EType)Enum.Parse(typeof(DestructableObject.EType), dataRow[0].value);
                var descriptor = destructiblesDescriptors.Find(type);

                // The integer columns use int.Parse with the current culture; only the float
                // columns go through the comma swap.
                descriptor.hitPoints = int.Parse(dataRow[1].value);
                descriptor.damage = int.Parse(dataRow[2].value);
                // Decimal comma swapped for a dot and parsed invariantly, as in the unit loader.
                var parsableRange = dataRow[3].value.Replace(',', '.');
                descriptor.range = float.Parse(parsableRange, CultureInfo.InvariantCulture);
                var parsableChainDelay = dataRow[4].value.Replace(',', '.');
                descriptor.chainExplosionDelay = float.Parse(parsableChainDelay, CultureInfo.InvariantCulture);
                var parsableDespawnTime = dataRow[5].value.Replace(',', '.');
                descriptor.decalDespawnTime = float.Parse(parsableDespawnTime, CultureInfo.InvariantCulture);
            }

            if (clearDescriptorsList)
            {
                destructiblesDescriptors.Clear();
            }
        }

        /// <summary>
        /// Unlike the descriptor loaders, the loop starts at row 0, so a header row, if present, is
        /// read as a key like any other.
        /// </summary>
        public static void LoadEconomy(List<RowData> loadedData, PrefabsManager prefabsManager, GameMechanicsParameters gameMechanicsParameters, MissionsControler missionsController, bool loadingInEditorMode)
        {
            // Editor-mode loads call Add on the person and building descriptor collections before
            // the loop and Clear after it.
            if (loadingInEditorMode)
            {
                prefabsManager.onMapObjectDescriptors.personDescriptors.Add();
                prefabsManager.onMapObjectDescriptors.buildingDescriptors.Add();
            }

            for (int i = 0; i < loadedData.Count; ++i)
            {
                var dataRow = loadedData[i].cells;
                // Keys are matched exactly and case-sensitively, and each takes its integer from
                // column 1. The four person keys set death bonuses on a person type, and the three
                // population keys go to the shared mechanics parameters.
                switch (dataRow[0].value)
                {
                    case "OrdinaryDrugDealer":
                        var citizen = GetPersonDescriptor(EPersonType.Dealer, prefabsManager);
                        citizen.moneyOnDeathAdditionalBonus = int.Parse(dataRow[1].value);
                        break;
                    case "StoryDrugDealer":
                        var storyDealer = GetPersonDescriptor(EPersonType.StoryDealer, prefabsManager);
                        storyDealer.moneyOnDeathAdditionalBonus = int.Parse(dataRow[1].value);
                        break;
                    case "OrdinaryBlasphemer":
                        var ordinaryHeretic = GetPersonDescriptor(EPersonType.Heretic, prefabsManager);
                        ordinaryHeretic.faithOnDeathAdditionalBonus = int.Parse(dataRow[1].value);
                        break;
                    case "StoryBlasphemer":
                        var storyHeretic = GetPersonDescriptor(EPersonType.StoryHeretic, prefabsManager);
                        storyHeretic.faithOnDeathAdditionalBonus = int.Parse(dataRow[1].value);
                        break;
                    case "BasePopulationLimit":
                        gameMechanicsParameters.personStatistics.baseCultLimit = int.Parse(dataRow[1].value);
                        break;
                    case "PopulationPerBuilding":
                        gameMechanicsParameters.personStatistics.buildingsUpgareLimit = int.Parse(dataRow[1].value);
                        break;
                    case "PopulationFromDogma":
                        gameMechanicsParameters.personStatistics.prophetsPopulationBoost = int.Parse(dataRow[1].value);
                        break;
                    default:
                        // Other keys are split on '_', so "InitFaith_M2" gives ["InitFaith",
                        // "M2"]. Keys whose first part is Bank or Temple are skipped, and all
                        // others go to EconomyPerMission.
                        var partsOfName = dataRow[0].value.Split('_');
                        var bothOkNames = new[] { "Bank", "Temple" };
                        if (!bothOkNames.Contains(partsOfName[0]))
                            EconomyPerMission(partsOfName, missionsController, dataRow);
                        break;
                }
            }

            if (loadingInEditorMode)
            {
                prefabsManager.onMapObjectDescriptors.personDescriptors.Clear();
                prefabsManager.onMapObjectDescriptors.buildingDescriptors.Clear();
            }
        }

        /// <summary>
        /// Looks a person type up in the prefab manager's person descriptors.
        /// </summary>
        private static PersonTypeDescriptor GetPersonDescriptor(EPersonType personType, PrefabsManager prefabsManager)
        {
            var peopleDescriptors = prefabsManager.onMapObjectDescriptors.personDescriptors;
            return peopleDescriptors.FindByType(personType);
        }

        /// <summary>
        /// The first part of the key picks the setting and the second names the mission; the value
        /// is always the integer in column 1.
        /// </summary>
        private static void EconomyPerMission(string[] partsOfName, MissionsControler missionsControler, List<GSTU_Cell> dataRow)
        {
            // A key with no '_' has no mission part and leaves desiredMap null, so each of the six
            // recognised prefixes needs one, for example "SpawnCount_M1".
            MapSettings desiredMap = partsOfName.Length > 1 ? missionsControler.GetMissionByName(partsOfName[1]) : null;

            if (partsOfName[0] == "InitCrypto")
            {
                desiredMap.startingMoneyAmount = int.Parse(dataRow[1].value);
            }
            else if (partsOfName[0] == "InitFaith")
            {
                desiredMap.startingFaithAmount = int.Parse(dataRow[1].value);
            }
            else if (partsOfName[0] == "CitiLimit")
            {
                desiredMap.undergroundStatistics.spawnLimit = int.Parse(dataRow[1].value);
            }
            else if (partsOfName[0] == "SpawnCount")
            {
                desiredMap.undergroundStatistics.spawnQuantity = int.Parse(dataRow[1].value);
            }
            else if (partsOfName[0] == "SpawnInterval")
            {
                desiredMap.undergroundStatistics.spawnInterval = int.Parse(dataRow[1].value);
            }
            else if (partsOfName[0] == "CitiLimitPerMetro")
            {
                desiredMap.undergroundStatistics.maxCitizensNearUnderground = int.Parse(dataRow[1].value);
            }
            else if (!dataRow[0].Equals(string.Empty))
            {
                Debug.LogError(string.Format("Bad record: {0}", dataRow[0]));
            }
        }
    }
}
