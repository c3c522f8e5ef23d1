/*
 * Drives an in-game cheats panel that refreshes debug readouts each frame, lists AI squads as they
 * are created, switches defense-point gizmos from a dropdown, and re-imports game data from
 * spreadsheet worksheets. Awake subscribes to both players' squad events, fills the dropdown and
 * registers fourteen worksheet imports; each public Import method uses a list position as its
 * index. A single import hands one entry to GoogleSheetsHelper, and the entry's callback receives
 * the rows. ImportAll instead walks the list one sheet at a time, sharing the current callback, a
 * busy flag and a progress index with OnSingleSheetImported. Each callback writes the data into
 * assets or descriptors and marks the status Finished.
 */
using Cult.AI;
using Cult.Helper;
using GoogleSheetsToUnity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Time = UnityEngine.Time;

namespace Cult
{
	public class CheatsGUI : MonoBehaviour
	{
		[SerializeField] private GameObject _buttonPrefab;
		[SerializeField] private GameObject _cheatsContainer;
		[SerializeField] private Text _gameplayTimeText;
		[SerializeField] private Text _timeScaleText;
		[SerializeField] private Text _importStatusText;
		[SerializeField] private Text _moneyGainDifferenceText;
		[SerializeField] private Text _faithGainDifferenceText;
		[SerializeField] private Transform _firstPlayerSquadsParent;
		[SerializeField] private Transform _secondPlayerSquadsParent;
		[SerializeField] private PathOriginToggle _pathOriginToggle;
		[SerializeField] private Dropdown _defensePointGizmosState;
		[SerializeField] private PlayerInfoVisualizer computerPlayerInfo;
		[SerializeField] private PlayerInfoVisualizer localPlayerInfo;

		/// <summary>
		/// The first two fields and _playersControler are filled lazily by the properties below;
		/// _mapProperties is set by WaitForMapProperties once it exists.
		/// </summary>
		private GameMechanicsParameters _gameMechanicsParameters;
		private PrefabsManager _prefabsManager;
		private MapProperties _mapProperties;
		private PlayersControler _playersControler;
		/// <summary>
		/// Written both through the out parameter of each LoadSheetAsync call and by the callbacks,
		/// which set Finished; Update shows Inactive and Error in red and every other value in
		/// green.
		/// </summary>
		private EImportStatus _importStatus;
		private EPlayerGizmos _playerGizmos;

		/// <summary>
		/// Order matters: the public Import methods address entries by position (0 to 13), and
		/// ImportAll processes them in this order.
		/// </summary>
		private List<SheetImportData> _sheets = new List<SheetImportData>();
		/// <summary>
		/// State shared between ImportAllProcess and OnSingleSheetImported: the callback for the
		/// sheet being loaded, a flag the coroutine polls until the callback clears it, and the
		/// 1-based position shown in the status text.
		/// </summary>
		private Action<List<RowData>> _currentCallback;
		private bool _duringImportAll;
		private int _currentlyImportedIndex;

		/// <summary>
		/// Resolved on first access and cached, so GameFlowController.i must exist by the time
		/// Update or a callback first reads it.
		/// </summary>
		private GameMechanicsParameters GameMechanicsParameters
		{
			get
			{
                if (_gameMechanicsParameters == null)
                {
                    _gameMechanicsParameters = GameFlowController.i.GameMechanicsParameters;
                }
				return _gameMechanicsParameters;
			}
		}
		private PrefabsManager PrefabsManager
		{
			get
			{
				if (_prefabsManager == null)
				{
					_prefabsManager = GameFlowController.i.PrefabsManager;
				}
				return _prefabsManager;
			}
		}
		private PlayersControler PlayersControler
		{
			get
			{
				if (_playersControler == null)
				{
					_playersControler = CGC.i.PlayersControler;
				}
				return _playersControler;
			}
		}

		/// <summary>
		/// Player2 feeds the first squad list and Player1 the second, and OnDestroy unsubscribes
		/// with the same mapping. Players that are not ComputerPlayer are skipped because the
		/// as-cast yields null.
		/// </summary>
		private void Awake()
		{
			_importStatus = EImportStatus.Finished;
			var playersController = CGC.i.PlayersControler;
			var firstComputerPlayer = playersController.Player2 as ComputerPlayer;
			if (firstComputerPlayer != null)
			{
				firstComputerPlayer.OnAiSquadCreated += OnFirstPlayerCreatedSquad;
			}

			var secondComputerPlayer = playersController.Player1 as ComputerPlayer;
			if (secondComputerPlayer != null)
			{
				secondComputerPlayer.OnAiSquadCreated += OnSecondPlayerCreatedSquad;
			}
			InitializeGizmosDropdown();
			InitializeResourcesVisualizers(firstComputerPlayer, secondComputerPlayer);
			InitializeSheetsList();
			// Both waits poll once a second because the key manager and the map properties may not
			// exist yet when Awake runs.
			StartCoroutine(WaitForKeyManager());
			StartCoroutine(WaitForMapProperties());
		}

		private void InitializeSheetsList()
		{
			// ======= Keeper Conficts ========
			_sheets.Add(new SheetImportData("KEEPER_CONFLICTS_SPREADSHEET_ID", "Persons",  SaveThreatGainForPersonToAsset));
			_sheets.Add(new SheetImportData("KEEPER_CONFLICTS_SPREADSHEET_ID", "Buildings",  SaveThreatGainForBuildingToAsset));
			_sheets.Add(new SheetImportData("KEEPER_SCENARIOS_SPREADSHEET_ID", "TechnologiesUnlockingPriority",  UpdateScenarioAsset));
			// ======= Unit Descriptors ========
			_sheets.Add(new SheetImportData("UNIT_DESCRIPTORS_SPREADSHEET_ID", "Units", SaveUnitsDescriptors));
			_sheets.Add(new SheetImportData("UNIT_DESCRIPTORS_SPREADSHEET_ID", "Modificators", SaveModifiersDescriptors));
			_sheets.Add(new SheetImportData("UNIT_DESCRIPTORS_SPREADSHEET_ID", "Actions", SaveActionsDescriptors));
			_sheets.Add(new SheetImportData("UNIT_DESCRIPTORS_SPREADSHEET_ID", "Dogmas", SaveDogmasDescriptors));
			_sheets.Add(new SheetImportData("UNIT_DESCRIPTORS_SPREADSHEET_ID", "Buildings", SaveBuildingsDescriptors));
			_sheets.Add(new SheetImportData("UNIT_DESCRIPTORS_SPREADSHEET_ID", "Destructibles", SaveDestructiblesDescriptors));

			// ======= Costs ========
			_sheets.Add(new SheetImportData("ECONOMY_SPREADSHEET_ID", "Economy", SaveEconomy));
			
			// ======= AI Keeper ========
			_sheets.Add(new SheetImportData("AI_DATA_SPREADSHEET_ID", "AiStartValues", UpdateScenarioAssetForDefaultScores));
			_sheets.Add(new SheetImportData("AI_DATA_SPREADSHEET_ID", "Rules", UpdateRulesMatrix));
			_sheets.Add(new SheetImportData("KEEPER_SCENARIOS_SPREADSHEET_ID", "ScenarioData", SaveScenarioToAsset));
			_sheets.Add(new SheetImportData("DIFFICULTY_LEVELS_SPREADSHEET_ID", "Lagging", UpdateDifficultyLevels));
		}
		
		private void OnFirstPlayerCreatedSquad(AI.AiSquad aiSquad)
		{
			CreateAiSquadButton(aiSquad, _firstPlayerSquadsParent);
		}

		private void CreateAiSquadButton(AI.AiSquad aiSquad, Transform parent)
		{
			// The clone is activated explicitly, so the prefab can stay inactive as a template.
			// AiSquadInfo is added at runtime and given the squad and the path origin toggle.
			var newButtonPrefab = Instantiate(_buttonPrefab, parent);
			newButtonPrefab.SetActive(true);
			var infoPanel = newButtonPrefab.AddComponent<AiSquadInfo>();
			infoPanel.Initialize(aiSquad, _pathOriginToggle);
		}

		private void OnSecondPlayerCreatedSquad(AI.AiSquad aiSquad)
		{
			CreateAiSquadButton(aiSquad, _secondPlayerSquadsParent);
		}

		private void InitializeGizmosDropdown()
		{
			System.Type enumType = typeof(EPlayerGizmos);
			// Options come from Enum.GetNames, and selections are mapped back through
			// Enum.GetValues. Both list members in the same order, so a dropdown index equals the
			// index of the matching enum value.
			string[] enumNames = Enum.GetNames(enumType);
			Array enumValues = Enum.GetValues(enumType);
			_defensePointGizmosState.AddOptions(enumNames.ToList());
			// Starts on None, using None's index in that order, which is not necessarily 0.
			_defensePointGizmosState.value = Array.IndexOf(enumValues, EPlayerGizmos.None);
			_defensePointGizmosState.onValueChanged.AddListener(OnGizmosStateChanged);
		}

		private void InitializeResourcesVisualizers(ComputerPlayer firstComputerPlayer, ComputerPlayer secondComputerPlayer)
		{
			// computerPlayerInfo receives the Player2 cast even when it is null; localPlayerInfo
			// is initialized only when Player1 is a ComputerPlayer.
			computerPlayerInfo.Initialize(firstComputerPlayer);
			if (secondComputerPlayer != null)
			{
				localPlayerInfo.Initialize(secondComputerPlayer);
			}
        }

		private void OnGizmosStateChanged(int value)
		{
			// Example: if None is the first enum value, choosing option 0 yields None. Nothing
			// happens when the chosen value equals the current one.
			var newSelectedEnum = (EPlayerGizmos)Enum.GetValues(typeof(EPlayerGizmos)).GetValue(value);
			if (newSelectedEnum != _playerGizmos)
			{
				_playerGizmos = newSelectedEnum;
				SwitchDefencePointsVisibility();
			}
		}

		private IEnumerator WaitForKeyManager()
		{
			while (CGC.i.KeyShortcutsManager == null)
			{
				yield return new WaitForSeconds(1);
			}
			CGC.i.KeyShortcutsManager.OnCheatsWindowSwitched += OnCheatsSwitched;
		}

		private void OnCheatsSwitched(bool cheatsEnabled)
		{
			_cheatsContainer.SetActive(cheatsEnabled);
		}

		private IEnumerator WaitForMapProperties()
		{
			while (CGC.i.mapProperties == null)
			{
				yield return new WaitForSeconds(1);
			}
			_mapProperties = CGC.i.mapProperties;
		}

		private void Update()
		{
			// Readouts refresh only in debug builds or when the build type is Development, and
			// only while enableCheats is set; otherwise the texts keep their last values.
			if (Debug.isDebugBuild || GameMechanicsParameters.versionSettings.BuildType == EBuildType.Development)
			{
				if (!GameMechanicsParameters.enableCheats)
				{
					return;
				}
				if (SheetsLoader.importingAll)
				{
					// While ImportAll runs, this shows progress such as InProgress (3/14), where 3
					// is the 1-based position of the sheet being loaded.
					_importStatusText.text = $"<color=red>{EImportStatus.InProgress.ToString()} ({_currentlyImportedIndex}/{_sheets.Count})</color>";
				}
				else
				{
					_importStatusText.text = (_importStatus == EImportStatus.Inactive || _importStatus == EImportStatus.Error) 
					? $"<color=red>{_importStatus.ToString()}</color>" : $"<color=green>{_importStatus.ToString()}</color>";
				}
				_gameplayTimeText.text = CGC.FormattedGameplayTime;
				_timeScaleText.text = Time.timeScale.ToString();
				// The money and faith lines are written only once CGC.i and its players controller
				// are available.
				if (CGC.i != null && PlayersControler != null)
				{
					var diff1 = PlayersControler.moneyIncomeSecondMinusFirstPlayerInInterval;
					_moneyGainDifferenceText.text = $"Ai money gain difference: {diff1}";
					var diff2 = PlayersControler.faithIncomeSecondMinusFirstPlayerInInterval;
					_faithGainDifferenceText.text = $"Ai faith gain difference: {diff2}";
				}
			}
		}

		#region Editor Spreadsheets
		public void ImportPersonsThreatGain()
		{
			// Each single import passes its list entry to GoogleSheetsHelper, which reports an
			// initial status through the out parameter; the entry's callback later sets Finished.
			GoogleSheetsHelper.LoadSheetAsync(_sheets[0], out _importStatus);
		}

		public void ImportBuildingsThreatGain()
		{
			GoogleSheetsHelper.LoadSheetAsync(_sheets[1], out _importStatus);
		}

		public void ImportUnlockingPriorities()
		{
			GoogleSheetsHelper.LoadSheetAsync(_sheets[2], out _importStatus);
		}

		public void ImportUnitsDescriptors()
		{
			GoogleSheetsHelper.LoadSheetAsync(_sheets[3], out _importStatus);
		}
		
		public void ImportModifierDescriptors()
		{
			GoogleSheetsHelper.LoadSheetAsync(_sheets[4], out _importStatus);
		}
		
		public void ImportActionDescriptors()
		{
			GoogleSheetsHelper.LoadSheetAsync(_sheets[5], out _importStatus);
		}
		
		public void ImportDogmaDescriptors()
		{
			GoogleSheetsHelper.LoadSheetAsync(_sheets[6], out _importStatus);
		}

		public void ImportBuildingDescriptors()
		{
			GoogleSheetsHelper.LoadSheetAsync(_sheets[7], out _importStatus);
		}

		public void ImportDestructiblesDescriptors()
		{
			GoogleSheetsHelper.LoadSheetAsync(_sheets[8], out _importStatus);
		}

		public void ImportEconomy()
		{
			GoogleSheetsHelper.LoadSheetAsync(_sheets[9], out _importStatus);
		}

		public void ImportDefaultValues()
		{
			GoogleSheetsHelper.LoadSheetAsync(_sheets[10], out _importStatus);
		}

		public void ImportRulesMatrix()
		{
			GoogleSheetsHelper.LoadSheetAsync(_sheets[11], out _importStatus);
		}
		
		public void ImportScenarioData()
		{
			GoogleSheetsHelper.LoadSheetAsync(_sheets[12], out _importStatus);
		}
		
		public void ImportDifficultyLevels()
		{
			GoogleSheetsHelper.LoadSheetAsync(_sheets[13], out _importStatus);
		}

		public void ImportAll()
		{
			// Checks the shared static flag so a second ImportAll does not start a parallel run
			// while one is in progress.
			if (!SheetsLoader.importingAll)
			{
                StartCoroutine(ImportAllProcess());
            }
		}

		private IEnumerator ImportAllProcess()
		{
			SheetsLoader.importingAll = true;
			foreach (var data in _sheets)
			{
				// IndexOf plus one gives the 1-based progress number; for example, the fourth
				// entry shows as 4/14.
				_currentlyImportedIndex = _sheets.IndexOf(data) + 1;
				_currentCallback = data.Callback;
				_duringImportAll = true;
				// Loads by id and worksheet name with OnSingleSheetImported as the completion
				// handler, so the callback stored above runs for this sheet.
				GoogleSheetsHelper.LoadSheetAsync(data.SheetId, data.WorksheetName, OnSingleSheetImported, out _importStatus);
				// Polls every half second until OnSingleSheetImported clears the flag, which keeps
				// sheets from loading concurrently.
				while (_duringImportAll)
				{
					yield return new WaitForSeconds(0.5f);
				}
			}
			// Reset only after the last sheet, so Update goes back to showing _importStatus.
			_currentlyImportedIndex = 0;
			SheetsLoader.importingAll = false;
		}
		#endregion

		#region PreparedSheetImports
		private void OnSingleSheetImported(List<RowData> loadedData)
		{
			// The callback runs before the flag is cleared, so ImportAllProcess moves on only
			// after this sheet's data has been stored.
			_currentCallback(loadedData);
			_duringImportAll = false;
		}

		private void SaveThreatGainForPersonToAsset(List<RowData> loadedData)
		{
			// Loads the rows into the threat data, pushes them into descriptors, then writes JSON;
			// the building variant below follows the same three steps.
			var threatGainData = PrefabsManager.sheetsData.threatGainForPersonData;
			threatGainData.LoadDataFromSheet(loadedData);
            threatGainData.InjectDataToDescriptors();
			threatGainData.SaveToJson();
			_importStatus = EImportStatus.Finished;
		}

		private void SaveThreatGainForBuildingToAsset(List<RowData> loadedData)
		{
			var threatGainData = PrefabsManager.sheetsData.threatGainForBuildingData;
			threatGainData.LoadDataFromSheet(loadedData);
            threatGainData.InjectDataToDescriptors();
			threatGainData.SaveToJson();
			_importStatus = EImportStatus.Finished;
		}

		private void UpdateScenarioAsset(List<RowData> loadedData)
		{
			// Row 0 is the header, and its cells from index 2 onward name scenarios. For example,
			// a four-cell header updates the scenarios named in cells 2 and 3, each loading from
			// the full sheet and saving to JSON.
			var header = loadedData[0];
			var scenariosList = GameMechanicsParameters.aiParameters.aiScenario.ToList();
			for (int i = 2; i < header.cells.Count; i++)
			{
				var scenarioName = header.cells[i].value;
				var chosenScenario = scenariosList.Find(aiScenario => aiScenario.IsOfName(scenarioName));
				chosenScenario.LoadTechnologiesData(loadedData);
				chosenScenario.SaveToJson();
			}
			_importStatus = EImportStatus.Finished;
		}

		/// <summary>
		/// Each descriptor import hands the whole sheet and the matching descriptor collection from
		/// PrefabsManager to the corresponding SheetsLoader method.
		/// </summary>
		private void SaveUnitsDescriptors(List<RowData> loadedData)
		{
			var PersonDesc = PrefabsManager.onMapObjectDescriptors.personDescriptors;
			SheetsLoader.LoadUnitsDescriptors(loadedData, PersonDesc, false);
			_importStatus = EImportStatus.Finished;
		}
		
		private void SaveModifiersDescriptors(List<RowData> loadedData)
		{
			var ModifierDesc = PrefabsManager.modifierDescriptors;
			SheetsLoader.LoadModifiersDescriptors(loadedData, ModifierDesc, false);
			_importStatus = EImportStatus.Finished;
		}

		private void SaveActionsDescriptors(List<RowData> loadedData)
		{
			var ActionDesc = PrefabsManager.actionDescriptors;
			SheetsLoader.LoadActionsDescriptors(loadedData, ActionDesc, false);
			_importStatus = EImportStatus.Finished;
		}

		private void SaveDogmasDescriptors(List<RowData> loadedData)
		{
			var DogmaDesc = PrefabsManager.dogmaDescriptors;
			SheetsLoader.LoadDogmasDescriptors(loadedData, DogmaDesc, false);
			_importStatus = EImportStatus.Finished;
		}
		
		private void SaveBuildingsDescriptors(List<RowData> loadedData)
		{
			var BuildingDescriptor = PrefabsManager.onMapObjectDescriptors.buildingDescriptors;
			SheetsLoader.LoadBuildingDescriptors(loadedData, BuildingDescriptor, false);
			_importStatus = EImportStatus.Finished;
		}

		private void SaveDestructiblesDescriptors(List<RowData> loadedData)
		{
			var DestructibleDesc = PrefabsManager.destructibleDescriptors;
			SheetsLoader.LoadDestructiblesDescriptors(loadedData, DestructibleDesc, false);
			_importStatus = EImportStatus.Finished;
		}

		private void SaveEconomy(List<RowData> loadedData)
		{
			// Economy rows go to the prefabs manager, the mechanics parameters and the missions
			// controller together, so all three must be available.
			SheetsLoader.LoadEconomy(loadedData, PrefabsManager, GameMechanicsParameters, CGC.i.missionsControler, false);
			_importStatus = EImportStatus.Finished;
		}

		private void UpdateRulesMatrix(List<RowData> loadedData)
		{
			var rulesMatrix = GameMechanicsParameters.aiParameters.rulesTranslator;
			rulesMatrix.LoadDataFromSheet(loadedData);
			rulesMatrix.SaveToJson();
			_importStatus = EImportStatus.Finished;
		}
		
		private void SaveScenarioToAsset(List<RowData> loadedData)
		{
			// Every header cell except those equal to "x" is treated as a scenario name.
			// Enum.Parse converts it to EComputerScenario and throws ArgumentException if no
			// member has that name.
			var header = loadedData[0];
			var scenariosList = GameMechanicsParameters.aiParameters.aiScenario.ToList();
			foreach (var cell in header.cells)
			{
				if (cell.value != "x")
				{
					var chosenScenario = scenariosList.Find(aiScenario => aiScenario.IsOfName(cell.value));
					chosenScenario.scenario = (EComputerScenario)Enum.Parse(typeof(EComputerScenario), cell.value);
					chosenScenario.LoadDataFromSheet(loadedData);
					chosenScenario.SaveToJson();
				}
			}
			_importStatus = EImportStatus.Finished;
		}
		
		private void UpdateDifficultyLevels(List<RowData> loadedData)
		{
			var header = loadedData[0];
			var difficultiesList = GameMechanicsParameters.aiParameters.aiDifficulties.ToList();
			// Column 0 is skipped; each later header cell names a difficulty, and its column index
			// j is passed so that only that column is read. For example, a header [label, A, B]
			// updates two difficulties from columns 1 and 2.
			for (int j = 1; j < header.cells.Count; j++)
			{
				var difficultyCell = header.cells[j];
				var chosenDifficulty = difficultiesList.Find(difficulty => difficulty.IsOfName(difficultyCell.value));
				chosenDifficulty.difficulty = (ComputerPlayer.EDifficulty)Enum.Parse(typeof(ComputerPlayer.EDifficulty), difficultyCell.value);
				chosenDifficulty.LoadDataFromColumn(loadedData, j);
				chosenDifficulty.SaveToJson();
			}
			_importStatus = EImportStatus.Finished;
		}

		private void UpdateScenarioAssetForDefaultScores(List<RowData> loadedData)
		{
			var scenariosList = GameMechanicsParameters.aiParameters.aiScenario.ToList();
			// Row 0 is skipped as a header. Each later row starts with a scenario name, and its
			// whole row of cells is passed as that scenario's default scores.
			for (int i = 1; i < loadedData.Count; i++)
			{
				var rowCells = loadedData[i].cells;
				var scenarioName = rowCells[0].value;
				var chosenScenario = scenariosList.Find(aiScenario => aiScenario.IsOfName(scenarioName));
				chosenScenario.LoadDefaultScores(rowCells);
				chosenScenario.SaveToJson();
			}
			_importStatus = EImportStatus.Finished;
		}
		#endregion

		/// <summary>
		/// The parameter shadows the component's own gameObject property, so this toggles the
		/// passed object, not the panel.
		/// </summary>
		public void ToggleActive(GameObject gameObject)
		{
			gameObject.SetActive(!gameObject.activeSelf);
		}

		public void ResetStatus()
		{
			GoogleSheetsHelper.ResetStatus();
            _currentlyImportedIndex = 0;
            _importStatus = EImportStatus.Finished;
		}

		private void SwitchDefencePointsVisibility()
		{
			// Does nothing until WaitForMapProperties has stored the map properties. All gizmos
			// are hidden first, so None leaves them hidden, First shows Player1's set and Second
			// shows Player2's.
			if (_mapProperties != null)
			{
				_mapProperties.HideGizmos();
				if (_playerGizmos == EPlayerGizmos.First)
				{
					_mapProperties.ShowGizmos(NetworkUI.EPlayersSlots.Player1);
				}
				else if (_playerGizmos == EPlayerGizmos.Second)
				{
					_mapProperties.ShowGizmos(NetworkUI.EPlayersSlots.Player2);
				}
			}
		}

		private void OnDestroy()
		{
			// Mirrors Awake: the same Player2 and Player1 casts detach the handlers that were
			// attached.
			_defensePointGizmosState.onValueChanged.RemoveListener(OnGizmosStateChanged);
			var playersController = CGC.i.PlayersControler;
			var firstComputerPlayer = playersController.Player2 as ComputerPlayer;
			if (firstComputerPlayer != null)
			{
				firstComputerPlayer.OnAiSquadCreated -= OnFirstPlayerCreatedSquad;
			}

			var secondComputerPlayer = playersController.Player1 as ComputerPlayer;
			if (secondComputerPlayer != null)
			{
				secondComputerPlayer.OnAiSquadCreated -= OnSecondPlayerCreatedSquad;
			}
		}
	}
}
