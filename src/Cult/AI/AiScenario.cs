/*
 * Scenario asset that holds one computer scenario's AI tuning, filled from spreadsheet rows or
 * from JSON. LoadDataFromSheet finds this scenario's column in the header row, then reads rows in
 * a fixed order: army composition codes up to an "x" marker row, six blocks of faith buffer
 * percentages with one row per game state, and four threat and retreat values.
 * LoadTechnologiesData and LoadDefaultScores read other sheets and can be called on their own. The
 * shared row index passed by ref carries the read position from one block to the next, so their
 * order must match the sheet layout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Cult.Helper;
using GoogleSheetsToUnity;
using Sirenix.Serialization;
using Sirenix.Utilities;
using UnityEngine;
using UnityEngine.Serialization;
using static Cult.Helper.JsonHelper;

namespace Cult.AI
{
    [CreateAssetMenu(fileName = "AiScenario.asset", menuName = "ScriptableObject/Ai/Scenario")]
    public class AiScenario : SheetData
    {
        public EComputerScenario scenario;
        /// <summary>
        /// Has one entry per game state only after ClearArrays; Initialize leaves it empty.
        /// </summary>
        public Dictionary<ComputerPlayer.EGameState, StageParameters> stageParameters;
        public List<BuildingTypeDescriptor.TypesOfBuildings> priorityBuildings;
        public TechnologyQueue technologyQueue;

        [FormerlySerializedAs("defaultScores")]
        public ScenarioScores defaultScenarioScores;

        public EconomyScores defaultEconomyScores;
        public float threatToForceRetreatRatio;
        public float squadThreatModifier;
        public float minSquadThreat;
        public float maxSquadThreat;

        public List<ArmyComposition> armyCompositions = new List<ArmyComposition>();

        /// <summary>
        /// Holds every EGameState value in enum order, which is the row order LoadFaithLimiters
        /// expects inside each block.
        /// </summary>
        public List<ComputerPlayer.EGameState> gameStates = new List<ComputerPlayer.EGameState>();

        public AiScenario()
        {
            Initialize();
        }

        /// <summary>
        /// The JSON file is named after the scenario enum value.
        /// </summary>
        protected override string JsonFileName => scenario.ToString();

        /// <summary>
        /// Replaces stageParameters with a new empty dictionary and refills gameStates, so repeated
        /// loads do not pile up states.
        /// </summary>
        private void Initialize()
        {
            stageParameters = new Dictionary<ComputerPlayer.EGameState, StageParameters>();
            var computerPlayerGameStates = Enum.GetValues(typeof(ComputerPlayer.EGameState));
            gameStates.Clear();
            foreach (ComputerPlayer.EGameState gameState in computerPlayerGameStates)
            {
                gameStates.Add(gameState);
            }
        }

        /// <summary>
        /// Returns the index of the header cell that matches the scenario name, or -1. If several
        /// cells match, the last one wins.
        /// </summary>
        private int FindProperColumnInDataRow(RowData header)
        {
            var column = -1;
            for (int i = 0; i < header.cells.Count; i++)
            {
                var name = header.cells[i].value;
                if (IsOfName(name))
                {
                    column = i;
                }
            }

            return column;
        }

        internal bool IsOfName(string comparedName)
        {
            var name = scenario.ToString();
            return name.Equals(comparedName);
        }

        /// <summary>
        /// Reads one composition code per row until a row whose first cell is "x". That marker row
        /// is consumed, so the next block starts right after it. For example, codes in rows 1 to 3
        /// and "x" in row 4 mean the faith limiters start at row 5. If there is no marker, the loop
        /// runs to the end of the data.
        /// </summary>
        private void LoadArmyComposition(List<RowData> loadedData, int column, ref int index)
        {
            armyCompositions.Clear();
            while (index < loadedData.Count)
            {
                List<GSTU_Cell> row = NextRowCells(loadedData, ref index);

                if (row[0].value.Equals("x"))
                {
                    break;
                }

                var composition = new ArmyComposition();
                composition.PopulateFromString(row[column].value);
                armyCompositions.Add(composition);
            }
        }

        /// <summary>
        /// Creates a fresh StageParameters for every game state. This must run before
        /// LoadFaithLimiters, whose indexer assignments need the entries to exist.
        /// </summary>
        private void ClearArrays()
        {
            stageParameters.Clear();
            foreach (ComputerPlayer.EGameState computerPlayerGameState in Enum.GetValues(
                typeof(ComputerPlayer.EGameState)))
            {
                stageParameters[computerPlayerGameState] = new StageParameters();
            }
        }

        /// <summary>
        /// Reads six consecutive blocks, each holding one integer row per game state in gameStates
        /// order. With N states, this step consumes 6N rows, and any cell that is not an integer
        /// throws.
        /// </summary>
        private void LoadFaithLimiters(List<RowData> loadedData, int column, ref int index)
        {
            List<GSTU_Cell> row;
            foreach (ComputerPlayer.EGameState computerPlayerGameState in gameStates)
            {
                row = NextRowCells(loadedData, ref index);
                stageParameters[computerPlayerGameState].skillUnitFaithBufferPercent =
                    int.Parse(row[column].value);
            }

            foreach (ComputerPlayer.EGameState computerPlayerGameState in gameStates)
            {
                row = NextRowCells(loadedData, ref index);
                stageParameters[computerPlayerGameState].skillCultFaithBufferPercent =
                    int.Parse(row[column].value);
            }

            foreach (ComputerPlayer.EGameState computerPlayerGameState in gameStates)
            {
                row = NextRowCells(loadedData, ref index);
                stageParameters[computerPlayerGameState].economyUnitConstructingFaithBufferPercent =
                    int.Parse(row[column].value);
            }

            foreach (ComputerPlayer.EGameState computerPlayerGameState in gameStates)
            {
                row = NextRowCells(loadedData, ref index);
                stageParameters[computerPlayerGameState].fightingUnitConstructingFaithBufferPercent =
                    int.Parse(row[column].value);
            }

            foreach (ComputerPlayer.EGameState computerPlayerGameState in gameStates)
            {
                row = NextRowCells(loadedData, ref index);
                stageParameters[computerPlayerGameState].unlockFaithBufferPercent =
                    int.Parse(row[column].value);
            }

            foreach (ComputerPlayer.EGameState computerPlayerGameState in gameStates)
            {
                row = NextRowCells(loadedData, ref index);
                stageParameters[computerPlayerGameState].economyUpgradeFaithBufferPercent =
                    int.Parse(row[column].value);
            }
        }

        public override void LoadDataFromSheet(List<RowData> loadedData)
        {
            Initialize();
            // Row 0 is the header naming each scenario's column; data rows start at index 1.
            int column = FindProperColumnInDataRow(loadedData[0]);

            if (column == -1)
            {
                Debug.LogError(
                    $"{scenario.ToString()} doesn't have it's column in google scheat");
                return;
            }

            var index = 1;

            LoadArmyComposition(loadedData, column, ref index);
            ClearArrays();
            LoadFaithLimiters(loadedData, column, ref index);
            LoadMiscellaneousParameters(loadedData, column, ref index);
        }

        /// <summary>
        /// The two ratios are parsed with the invariant culture, so they use a dot as the decimal
        /// mark. The threat bounds go through int.Parse, so those cells must hold whole numbers.
        /// </summary>
        private void LoadMiscellaneousParameters(List<RowData> loadedData, int column, ref int index)
        {
            var row = NextRowCells(loadedData, ref index);
            threatToForceRetreatRatio = float.Parse(row[column].value, CultureInfo.InvariantCulture);
            row = NextRowCells(loadedData, ref index);
            squadThreatModifier = float.Parse(row[column].value, CultureInfo.InvariantCulture);
            row = NextRowCells(loadedData, ref index);
            minSquadThreat = int.Parse(row[column].value);
            row = NextRowCells(loadedData, ref index);
            maxSquadThreat = int.Parse(row[column].value);
        }

        /// <summary>
        /// Returns the cells of the row at index and moves index forward by one; this is what
        /// chains the loaders together.
        /// </summary>
        private static List<GSTU_Cell> NextRowCells(List<RowData> loadedData, ref int index)
        {
            var row = loadedData[index];
            var cells = row.cells;
            index++;
            return cells;
        }

        /// <summary>
        /// Copies only the army compositions and stage parameters from the JSON asset; the other
        /// fields keep their current values.
        /// </summary>
        protected override void LoadDataFromJson()
        {
            var scenario = LoadJson<AiScenario>(JsonPath);
            armyCompositions = scenario.armyCompositions;
            stageParameters = scenario.stageParameters;
        }
        
        /// <summary>
        /// Builds the technology queue from a sheet where column 1 holds the action name and this
        /// scenario's column holds its priority, then sorts it by descending priority.
        /// </summary>
        public void LoadTechnologiesData(List<RowData> loadedData)
        {
            int column = FindScenarioColumnIndex(loadedData);
            if (column == -1)
            {
                var scenarioType = scenario.ToString();
                // Scenarios named "4", "6" or "7" may lack a column without an error being logged;
                // in every case the existing queue is kept.
                if (!scenarioType.Equals("4") && !scenarioType.Equals("6") && !scenarioType.Equals("7"))
                {
                    Debug.LogError($"{scenarioType} doesn't have it's column in google sheet");
                }

                return;
            }

            technologyQueue = new TechnologyQueue();

            for (int i = 1; i < loadedData.Count; i++)
            {
                var row = loadedData[i];
                // An action name that is not a PossibleActions value makes Enum.Parse throw.
                var type = (ActionBase.PossibleActions) Enum.Parse(typeof(ActionBase.PossibleActions),
                    row.cells[1].value);

                var priority = 0;
                var result = int.TryParse(row.cells[column].value, out priority);
                // An unparsable priority is logged, and the technology is still added with
                // priority 0.
                if (!result)
                {
                    Debug.LogError($"{type} priority cannot be parsed! {row.cells[column].value}");
                }

                technologyQueue.Add(priority, type);
            }

            technologyQueue.Sort();
        }

        private int FindScenarioColumnIndex(List<RowData> loadedData)
        {
            var header = loadedData[0];
            var column = -1;
            for (int i = 0; i < header.cells.Count; i++)
            {
                var name = header.cells[i].value;
                if (IsOfName(name))
                {
                    column = i;
                }
            }

            return column;
        }

        /// <summary>
        /// Reads fixed cells of one row: 1, 2, 3 and 5 for scenario scores, and 8 to 11 for economy
        /// scores; the other cells are not read. Both objects are created before parsing, so a
        /// failure keeps the values parsed so far and leaves the rest at their defaults.
        /// </summary>
        public void LoadDefaultScores(List<GSTU_Cell> row)
        {
            defaultScenarioScores = new ScenarioScores();
            defaultEconomyScores = new EconomyScores();
            try
            {
                defaultScenarioScores.conquer = float.Parse(row[1].value, CultureInfo.InvariantCulture);
                defaultScenarioScores.defensive = float.Parse(row[2].value, CultureInfo.InvariantCulture);
                defaultScenarioScores.harass = float.Parse(row[3].value, CultureInfo.InvariantCulture);
                defaultScenarioScores.aggressive = float.Parse(row[5].value, CultureInfo.InvariantCulture);

                defaultEconomyScores.units = float.Parse(row[8].value, CultureInfo.InvariantCulture);
                defaultEconomyScores.unitSkills = float.Parse(row[9].value, CultureInfo.InvariantCulture);
                defaultEconomyScores.resources = float.Parse(row[10].value, CultureInfo.InvariantCulture);
                defaultEconomyScores.dogmas = float.Parse(row[11].value, CultureInfo.InvariantCulture);
            }

            catch (Exception e)
            {
                Debug.LogError($"Default scenario scores cannot be parsed! {e}");
            }
        }
    }
}
