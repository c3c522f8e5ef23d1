/*
 * Rebuilds a horizontal mission strip in a scroll view each time it is enabled. It destroys the
 * old bumpers and items, then spawns a left bumper, one LevelItem per eligible mission child and a
 * right bumper. A coroutine then selects the last unlocked mission and scrolls to it. Each frame
 * the bumpers are tinted from the docker's border distances. Clicks record the chosen mission, and
 * a repeat click on the current mission presses the start button.
 */
using System.Collections;
using System.Collections.Generic;
using QuickEngine.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Cult {
	/// <summary>
	/// controls content of scrollView
	/// uses LevelItem
	/// </summary>
	public class LevelSelectionController : MonoBehaviour {

		[SerializeField] internal Button startMissionButton;

		[SerializeField] float _borderMouseMovementSpeed;
		[SerializeField] GameObject	_levelItemsParent;
		[SerializeField] LobbyPanelManager _lobbyPanelManager;
		[SerializeField] MissionsControler _mapSettingsParent;
		List<MapSettings> _mapSettingsList = new List<MapSettings>();
		List<LevelItem> _levelItemsList = new List<LevelItem>();
		[SerializeField] RectTransform _content;

		[SerializeField] ColorCoding _colorCoding;
		[SerializeField] List<BorderMouseMovement> _borderMouseMovementList;
		List<GameObject> _bumpers = new List<GameObject>();
		Image _leftBumper;
		Image _rightBumper;
		ScrollViewDocker _scrollViewDocker;
		NetworkUI networkUI;
		bool _initialized;

		/// <summary>
		/// Items at or below this index get no scroll offset when centering.
		/// </summary>
		const int INDEX_TRESHOLD = 3;

		int MapsCount => _mapSettingsParent.transform.childCount;
		/// <summary>
		/// Set by ShowDebugMissions and reset by the next SetLevelItemsList, so it affects only one
		/// rebuild.
		/// </summary>
		internal bool showDebugMissions;
		private bool firstChoice = true;

		void Awake() {
			CGC.i.levelSelectionController = this;
			_scrollViewDocker = _content.GetComponent<ScrollViewDocker>();
			foreach (var item in _borderMouseMovementList) {
				item.speed = _borderMouseMovementSpeed;
			}
		}
		void Start() {
			networkUI = CGC.i.networkUI;
		}
		public void OnCreedDropdownValueChanged(int value) {
			GameFlowController.i.GameMechanicsParameters.debugCreedChoice = (EDebugCreedChoices)value;
		}

		/// <summary>
		/// firstChoice is reset so that the first click after opening is never treated as a repeat.
		/// </summary>
		void OnEnable() {
			DestroyOldLevelItemsList();
			SetLevelItemsList();
			StartCoroutine(CenterOnNewestUnlockedMission());
			firstChoice = true;
		}

		void Update() {
			SetBumpersColor(_scrollViewDocker.LeftDist, _scrollViewDocker.RightDist);
		}

		void DestroyOldLevelItemsList() {
			for (int i = 0; i < _bumpers.Count; i++) {
				TryToDestroy(_bumpers[i].gameObject);
			}
			for (int i = 0; i < _levelItemsList.Count; i++) {
				TryToDestroy(_levelItemsList[i].gameObject);
			}
			_bumpers.Clear();
			_levelItemsList.Clear();
		}

		void TryToDestroy(GameObject objectToDestroy) {
			if (objectToDestroy != null) {
				Destroy(objectToDestroy);
			}
		}

		void SetLevelItemsList() {
			SpawnBumper(GameFlowController.i.PrefabsManager.UI.bumperLeft, out _leftBumper);
			for (int i = 0; i < MapsCount; i++) {
				var map = _mapSettingsParent.transform.GetChild(i).GetComponent<MapSettings>();
				// Debug missions are included only when flagged for this rebuild; all other
				// missions are always included.
				if(showDebugMissions || !showDebugMissions && !map.debugMission) {
					var levelItem = Instantiate(GameFlowController.i.PrefabsManager.UI.levelItem, _levelItemsParent.transform);
					levelItem.Initialize(map, showDebugMissions);
					_levelItemsList.Add(levelItem);
				}
			}
			SpawnBumper(GameFlowController.i.PrefabsManager.UI.bumperRight, out _rightBumper);
			showDebugMissions = false;
		}

		IEnumerator CenterOnNewestUnlockedMission() {
			var newestIndex = GetNewestUnlockedMissionIndex();
			var newestLevelItem = _levelItemsList[newestIndex];

			var distance = CalculateDistanceFromBorder(newestIndex);
			// The distance is read before the wait; selecting and scrolling happen at the end of
			// the frame in which the items were instantiated.
			yield return new WaitForEndOfFrame();
			newestLevelItem.Select();
			_scrollViewDocker.ScrollListToPosition(new Vector2(-distance, _content.transform.localPosition.y));
			_initialized = true;
		}

		/// <summary>
		/// Zero up to INDEX_TRESHOLD, then one item width per index beyond it. Example: index 5
		/// with width 200 gives (5 - 3) * 200 = 400, so the content scrolls to x = -400.
		/// </summary>
		float CalculateDistanceFromBorder(int index) {
			var levelItem = _levelItemsList[index];
			var levelItemRectTransform = levelItem.GetComponent<RectTransform>();
			float distance = 0;
			if(index > INDEX_TRESHOLD) {
				distance = (index - INDEX_TRESHOLD) * levelItemRectTransform.GetWidth();
			}
			return distance;
		}

		/// <summary>
		/// Scans the whole list and keeps the highest unlocked index; 0 when none is unlocked.
		/// </summary>
		int GetNewestUnlockedMissionIndex() {
			var newestUnlockedMissionIndex = 0;
			for (int i = 0; i < _levelItemsList.Count; i++) {
				if(_levelItemsList[i].IsUnlocked) {
					newestUnlockedMissionIndex = i;
				}
			}
			return newestUnlockedMissionIndex;
		}

		/// <summary>
		/// Color.Lerp clamps t to 0..1, so a bumper is fully blocked-colored at half of
		/// allowedBorderHorizontal. Example: allowed 100 and leftDist 25 give t = 0.5, halfway
		/// between the colors.
		/// </summary>
		void SetBumpersColor(float leftDist, float rightDist) {
			var availableColor = _colorCoding.ui.buttonColors.availableDark;
			var blockedColor = _colorCoding.ui.buttonColors.blocked;
			_leftBumper.color = Color.Lerp(availableColor, blockedColor, leftDist * 2 / _scrollViewDocker.allowedBorderHorizontal);
			_rightBumper.color = Color.Lerp(availableColor, blockedColor, rightDist * 2 / _scrollViewDocker.allowedBorderHorizontal);
		}

		void SpawnBumper(GameObject bumperPrefab, out Image bumperImage) {
			var bumper = Instantiate(bumperPrefab, _levelItemsParent.transform);
			bumperImage = bumper.GetComponent<Image>();
			_bumpers.Add(bumper);
		}

		internal void ChangeCurrentMission(LevelItem levelItem) {
			firstChoice = false;
			CGC.i.missionsControler.SelectMission(levelItem.MissionObject.sceneName);
		}

		/// <summary>
		/// Presses start only when a choice was already made since enabling and the clicked item's
		/// mission is the current mapSettings.
		/// </summary>
		public bool CheckIfDoubleClick(LevelItem levelItem) {
			if (!firstChoice) {
				if (CGC.i.mapSettings == levelItem.MissionObject) {
					startMissionButton.onClick.Invoke();
					return true;
				}
				return false;
			}
			firstChoice = true;
			return false;
		}

		/// <summary>
		/// Mission number 1, or a mission with no beginning save, starts a new local game;
		/// otherwise that mission's last beginning save is loaded.
		/// </summary>
		public void StartMission() {
			if(CGC.i.mapSettings.missionNumber == 1 || SaveGameManager.Instance.LastBeginningSaveOfMission(CGC.i.mapSettings.sceneName) == null) {
				networkUI.StartLocalGame();
			} else {
				SaveGameManager.Instance.LoadLastBeginningSaveOfMission(CGC.i.mapSettings.sceneName);
			}
		}

		public void ShowDebugMissions() {
			showDebugMissions = true;
		}
	}
}
