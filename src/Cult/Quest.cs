/*
 * Drives one quest's life in the scene: it waits for its prerequisites, shows its UI, tracks
 * progress, reports success or failure and then removes its UI. Start registers spawn callbacks
 * with building placements so respawned quest buildings replace their references. activate creates
 * the received window, description panel and pointers and adds the quest to
 * StoryControler.activeQuests. Update then refreshes the pointers every half second and calls
 * finishQuest when the timer runs out or IsRealized returns true. finishQuest may end the game as
 * a defeat or a victory, and RemoveInstance destroys the quest's UI. A prototype quest passes
 * cancelQuest on to its active instances.
 */
using System;
using System.Collections.Generic;
using RentaTro;
using Sirenix.OdinInspector;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Cult
{
	/// <summary>
	/// Base quest; subclasses override IsRealized and isFailed, which here always return false.
	/// </summary>
	public class Quest : JobWithEnd
	{
		public enum QuestType
		{
			Assassinate = 0,
			Walk = 1,
			Promote = 2,
			Convert = 3,
			Conquer = 4,
			Timer = 5,
			Resurrect = 6,
			Survive = 7,
			Destroy = 8
		}

		/// <summary>
		/// Set on the prototype by an instance's RemoveInstance; it stops the indicator refresh and
		/// keeps Load from re-activating.
		/// </summary>
		internal bool questFinished = false;

		public QuestDescriptionPanel myQuestPanel;

		public GameObject questObject;

		public int skillPointsGiven = 1;

		public bool questAppearedSound = true;

		/// <summary>
		/// While any listed quest is still in activeQuests, isActivated returns false and disables
		/// the panel.
		/// </summary>
		public List<Quest> whatsNeededToBeActive = new List<Quest>();

		public List<GameObject> questObjects = new List<GameObject>();

		public bool putMapPointer = false;

		protected List<BorderIndicator> _borderIndicators = new List<BorderIndicator>();

		public bool putWorldPointer = true;

		public bool onTime = false;

		public float timeAmount;

		public QuestType questType;

		public bool attachCounter = false;

		public Sprite icon;

		public bool centerOnQuestObjIfFailed;

		public GameObject centerOnOverrideObject;

		public List<BuildingPlacement> questObjectBuildingPlacements = new List<BuildingPlacement>();

		public BuildingPlacement questObjectBuildingPlacement;

		internal List<QuestPointerWorld> worldPointers = new List<QuestPointerWorld>();

		internal List<MapPointer> mapPointers = new List<MapPointer>();

		/// <summary>
		/// Index of the next quest object the camera centres on when the panel is clicked.
		/// </summary>
		public int currentShowingObject = 0;

		/// <summary>
		/// Seconds gathered while onTime is set and story time is not paused; reaching timeAmount
		/// finishes the quest.
		/// </summary>
		internal float timer = 0f;

		/// <summary>
		/// Once true, Update stops calling isActivated.
		/// </summary>
		internal bool alreadyActivated;

		/// <summary>
		/// Holds the actions returned by each BuildingPlacement.Register, chained; OnDestroy runs
		/// them.
		/// </summary>
		private UnityAction _onDeinitialize;

		[SerializeField]
		protected bool _showDescriptionPanel = true;

		/// <summary>
		/// CGC.time of the last indicator refresh, used to limit refreshes to one every 0.5
		/// seconds.
		/// </summary>
		private float _lastTimeChecking;

		protected LevelSummaryPanelController.EDefeatReason _defeatReason = LevelSummaryPanelController.EDefeatReason.None;

		public virtual string PanelDescription => descriptorOfThisObject.fromFlowDescription.ID;

		protected override void Awake()
		{
			base.Awake();
			// An out-of-range questType keeps the serialized icon.
			switch (questType)
			{
			case QuestType.Assassinate:
				icon = GameFlowController.i.PrefabsManager.Sprites.questIconAssassinate;
				break;
			case QuestType.Walk:
				icon = GameFlowController.i.PrefabsManager.Sprites.questIconWalk;
				break;
			case QuestType.Promote:
				icon = GameFlowController.i.PrefabsManager.Sprites.questIconPromote;
				break;
			case QuestType.Convert:
				icon = GameFlowController.i.PrefabsManager.Sprites.questIconConvert;
				break;
			case QuestType.Conquer:
				icon = GameFlowController.i.PrefabsManager.Sprites.questIconConquer;
				break;
			case QuestType.Timer:
				icon = GameFlowController.i.PrefabsManager.Sprites.questIconTimer;
				break;
			case QuestType.Resurrect:
				icon = GameFlowController.i.PrefabsManager.Sprites.questIconResurrect;
				break;
			case QuestType.Survive:
				icon = GameFlowController.i.PrefabsManager.Sprites.questIconSurvive;
				break;
			case QuestType.Destroy:
				icon = GameFlowController.i.PrefabsManager.Sprites.questIconDestroy;
				break;
			}
		}

		protected void Start()
		{
			// Folds the single questObject into questObjects, without a duplicate, so the
			// list-based code covers it too.
			if (questObject != null && !questObjects.Contains(questObject))
			{
				questObjects.Add(questObject);
			}
			foreach (BuildingPlacement questObjectBuildingPlacement in questObjectBuildingPlacements)
			{
				_onDeinitialize = (UnityAction)Delegate.Combine(_onDeinitialize, questObjectBuildingPlacement.Register(OnQuestBuildingsSpawned));
			}
			if (questObjectBuildingPlacement != null)
			{
				_onDeinitialize = (UnityAction)Delegate.Combine(_onDeinitialize, questObjectBuildingPlacement.Register(OnQuestBuildingSpawned));
			}
		}

		/// <summary>
		/// Writes the spawned building into the first null slot only. For example, [A, null, null]
		/// becomes [A, B, null]. If no slot is null, the building is ignored.
		/// </summary>
		private void OnQuestBuildingsSpawned(OnMapObject spawnedBuilding)
		{
			for (int i = 0; i < questObjects.Count; i++)
			{
				if (questObjects[i] == null)
				{
					questObjects[i] = spawnedBuilding.gameObject;
					break;
				}
			}
		}

		private void OnQuestBuildingSpawned(OnMapObject spawnedBuilding)
		{
			questObject = spawnedBuilding.gameObject;
		}

		public override void UpdatePlacement()
		{
			// The placements collected here are the ones Start registers spawn callbacks with.
			foreach (GameObject questObject in questObjects)
			{
				if (questObject != null)
				{
					BuildingPlacement componentInParent = questObject.GetComponentInParent<BuildingPlacement>();
					if (componentInParent != null)
					{
						questObjectBuildingPlacements.Add(componentInParent);
					}
				}
			}
			if (questObject != null)
			{
				questObjectBuildingPlacement = questObject.GetComponentInParent<BuildingPlacement>();
			}
		}

		internal virtual void Update()
		{
			// Short-circuits so that, once alreadyActivated is set, the prerequisite check is
			// skipped.
			if (!alreadyActivated && !isActivated())
			{
				return;
			}
			// Prototypes have no indicators of their own, so they skip both the refresh and the
			// IsRealized check.
			if (!thisIsPrototype && CGC.time - _lastTimeChecking >= 0.5f)
			{
				_lastTimeChecking = CGC.time;
				UpdateIndicators();
			}
			if (onTime && !CGC.i.StoryControler.timePaused)
			{
				timer += Time.deltaTime;
				if (timer >= timeAmount)
				{
					finishQuest(CGC.i.PlayersControler.localPlayer);
				}
			}
			if (!thisIsPrototype && IsRealized())
			{
				finishQuest(CGC.i.PlayersControler.localPlayer);
			}
		}

		/// <summary>
		/// Only the prerequisite path sets alreadyActivated. With an empty whatsNeededToBeActive,
		/// Update calls this every frame and it re-enables the panel each time.
		/// </summary>
		public bool isActivated()
		{
			if (this is VictoryQuest)
			{
				return true;
			}
			// The panel is created in activate, so a quest that shows one counts as inactive until
			// activate has run.
			if (_showDescriptionPanel && myQuestPanel == null)
			{
				return false;
			}
			if (whatsNeededToBeActive.Count == 0)
			{
				if (myQuestPanel != null)
				{
					myQuestPanel.SetEnabled();
				}
				return true;
			}
			foreach (Quest quest in whatsNeededToBeActive)
			{
				// Destroyed quests compare equal to null in Unity and are purged before their
				// names are read.
				CGC.i.StoryControler.activeQuests.RemoveAll((Quest x) => x == null);
				// Compares the prerequisite's name with each active quest's name minus its last
				// seven characters.
				if (CGC.i.StoryControler.activeQuests.Exists((Quest x) => quest.name == x.name.Substring(0, x.name.Length - 7)))
				{
					if (myQuestPanel != null)
					{
						myQuestPanel.SetDisabled();
					}
					return false;
				}
			}
			alreadyActivated = true;
			return true;
		}

		private void UpdateIndicators()
		{
			if (questFinished)
			{
				return;
			}
			// A map pointer or border indicator is shown only while its object belongs to a cult
			// other than the local player's, so it hides once the object is taken.
			if (putMapPointer)
			{
				for (int pointerIndex = mapPointers.Count - 1; pointerIndex >= 0; pointerIndex--)
				{
					if (mapPointers[pointerIndex] != null && mapPointers[pointerIndex].onMapObject != null)
					{
						bool active = mapPointers[pointerIndex].onMapObject.Cult != CGC.i.PlayersControler.localPlayer.Cult;
						mapPointers[pointerIndex].SetEnabled(active);
					}
				}
				for (int indicatorIndex = _borderIndicators.Count - 1; indicatorIndex >= 0; indicatorIndex--)
				{
					if (_borderIndicators[indicatorIndex] != null && _borderIndicators[indicatorIndex].FollowedObject != null)
					{
						bool active = _borderIndicators[indicatorIndex].FollowedObject.Cult != CGC.i.PlayersControler.localPlayer.Cult;
						_borderIndicators[indicatorIndex].SetActive(active);
					}
				}
			}
			if (!putWorldPointer)
			{
				return;
			}
			for (int pointerIndex = worldPointers.Count - 1; pointerIndex >= 0; pointerIndex--)
			{
				if (worldPointers[pointerIndex] != null && worldPointers[pointerIndex].MyOnMapObject != null)
				{
					bool active = worldPointers[pointerIndex].MyOnMapObject.Cult != CGC.i.PlayersControler.localPlayer.Cult;
					worldPointers[pointerIndex].gameObject.SetActive(active);
				}
			}
		}

		public virtual bool IsRealized()
		{
			return false;
		}

		/// <summary>
		/// On a prototype, the call is forwarded to every active instance and the prototype itself
		/// is kept.
		/// </summary>
		internal void cancelQuest()
		{
			if (thisIsPrototype)
			{
				for (int i = 0; i < activeInstances.Count; i++)
				{
					(activeInstances[i] as Quest).cancelQuest();
				}
				return;
			}
			CGC.i.StoryControler.activeQuests.Remove(this);
			if (myQuestPanel != null)
			{
				myQuestPanel.HideAndDestroy();
				myQuestPanel = null;
			}
			UnityEngine.Object.Destroy(base.gameObject);
		}

		public virtual bool isFailed(Player p)
		{
			return false;
		}

		public override void RemoveInstance()
		{
			// Guard so the teardown runs only once; it also marks the prototype finished.
			if (questFinished)
			{
				return;
			}
			if (myPrototype != null)
			{
				(myPrototype as Quest).questFinished = true;
			}

			// Destroyed objects are purged first, because GetComponents is called on each entry
			// below.
			questObjects.RemoveAll((GameObject x) => null == x);

			for (int i = 0; i < questObjects.Count; i++)
			{
				MapPointer[] questObjectMapPointers = questObjects[i].GetComponents<MapPointer>();
				foreach (MapPointer mapPointer in questObjectMapPointers)
				{
					if (mapPointer.isQuest)
					{
						mapPointer.DestroyPointer();
					}
				}
				// World pointers live under the UI's map pointer root, so they are found by
				// matching the object they track.
				QuestPointerWorld[] uiWorldPointers = CGC.i.uiController.mapPointers.GetComponentsInChildren<QuestPointerWorld>();
				foreach (QuestPointerWorld questPointerWorld in uiWorldPointers)
				{
					if (questPointerWorld.myObject == questObjects[i])
					{
						UnityEngine.Object.Destroy(((Component)questPointerWorld).gameObject);
					}
				}
				QuestBorderIndicator[] questBorderIndicators = questObjects[i].GetComponentsInChildren<QuestBorderIndicator>();
				foreach (QuestBorderIndicator questBorderIndicator in questBorderIndicators)
				{
					if (questBorderIndicator != null)
					{
						UnityEngine.Object.Destroy(questBorderIndicator);
					}
				}
				// Re-enables the regular border indicators that CreateBorderIndicators switched
				// off.
				BorderIndicator[] borderIndicators = questObjects[i].GetComponentsInChildren<BorderIndicator>();
				foreach (BorderIndicator borderIndicator in borderIndicators)
				{
					if (borderIndicator != null)
					{
						borderIndicator.enabled = true;
					}
				}
			}
			if (mapPointers.Count > 0)
			{
				for (int pointerIndex = mapPointers.Count - 1; pointerIndex >= 0; pointerIndex--)
				{
					mapPointers[pointerIndex].DestroyPointer();
					mapPointers.RemoveAt(pointerIndex);
				}
			}
			// World pointers are only deactivated here; the ones tracking quest objects were
			// destroyed above.
			if (worldPointers.Count > 0)
			{
				for (int pointerIndex = worldPointers.Count - 1; pointerIndex >= 0; pointerIndex--)
				{
					if (worldPointers[pointerIndex] != null)
					{
						worldPointers[pointerIndex].gameObject.SetActive(false);
					}
				}
			}
			if (myQuestPanel != null)
			{
				myQuestPanel.HideAndDestroy();
				myQuestPanel = null;
			}
			CGC.i.StoryControler.activeQuests.Remove(this);
			base.RemoveInstance();
		}

		public void finishQuest(Player player, bool forceSucced = false, bool dontShowQuestFinishedWindow = false)
		{
			// Set only on the failure path; when true, the victory check below is skipped.
			var defeatOnFail = false;
			// With dontShowQuestFinishedWindow, the failure check and all feedback are skipped,
			// but the victory check and jobFinished still run.
			if (!dontShowQuestFinishedWindow)
			{
				// Failure is judged for the local player. forceSucced bypasses isFailed and takes
				// the success branch.
				if (!forceSucced && isFailed(CGC.i.PlayersControler.localPlayer))
				{
					if (centerOnQuestObjIfFailed)
					{
						if (centerOnOverrideObject != null)
						{
							CGC.i.PersonManager.GotoPersonPositionButDontChoose(centerOnOverrideObject);
						}
						else if (questObject != null)
						{
							CGC.i.PersonManager.GotoPersonPositionButDontChoose(questObject);
						}
					}
					if (!(this is VictoryQuest) && GameFlowController.i.GameMechanicsParameters.gameMechanics.showQuestFailedWindow)
					{
						QuestCompletedWindow questCompletedWindow = UnityEngine.Object.Instantiate(GameFlowController.i.PrefabsManager.UI.questCompletedWindow, CGC.i.QuestsUIControler.receivedWindowParent);
						questCompletedWindow.Set(this, false);
						CGC.i.uiController.AddToNotificationQueue(((Component)questCompletedWindow).gameObject);
					}
					CGC.i.AudioEffectSingleton.PlaySpeakerSound("QuestFailed");
					defeatOnFail = (descriptorOfThisObject as questDescriptor).DefeatOnFail;
					if (defeatOnFail)
					{
						CGC.i.GameEnder.CheckWhoWon(CGC.i.PlayersControler.localPlayer.Team.Hq, _defeatReason);
					}
					// Analytics are logged only with a network scene launcher present and no save
					// being loaded, so loading a save does not log quests again.
					if (CGC.i.NetworkSceneLauncher != null && !SaveGameManager.Instance.IsLoadInProgress)
					{
						RentaTroManager.instance.analyticsManager.DoLog("QuestFailed", base.name);
					}
				}
				else if (!(this is VictoryQuest))
				{
					if (GameFlowController.i.GameMechanicsParameters.gameMechanics.showQuestSucceededWindow)
					{
						CGC.i.QuestsUIControler.SpawnQuestCompleted(icon);
					}
					CGC.i.AudioEffectSingleton.PlaySpeakerSound("QuestCompleted");
					if (CGC.i.NetworkSceneLauncher != null && !SaveGameManager.Instance.IsLoadInProgress)
					{
						RentaTroManager.instance.analyticsManager.DoLog("QuestCompleted", base.name);
					}
				}
			}
			if (!defeatOnFail && CGC.i.StoryControler.haveToFinishCrutialQuestsToWin)
			{
				bool allCrucialQuestsRealized = true;
				// Removes itself first, so this quest does not count as pending in the scan below.
				CGC.i.StoryControler.activeQuests.Remove(this);
				List<Quest> activeQuests = CGC.i.StoryControler.activeQuests;
				for (int i = 0; i < activeQuests.Count; i++)
				{
					// A quest blocks victory only if it belongs to this scene's mission, its
					// descriptor has NeedForVictory set and it is not yet realized. For example,
					// with one such quest still unrealized, the loop breaks and no win is
					// declared.
					if (activeQuests[i].flowOfThisJob != null && activeQuests[i].flowOfThisJob.missionName == CGC.i.mapSettings.sceneName && (activeQuests[i].descriptorOfThisObject as questDescriptor).NeedForVictory && !activeQuests[i].IsRealized())
					{
						allCrucialQuestsRealized = false;
						break;
					}
				}
				if (allCrucialQuestsRealized)
				{
					// Ends the game with the HQ of the player at index 2 as the argument.
					CGC.i.GameEnder.CheckWhoWon(CGC.i.PlayersControler.players[2].Team.Hq, LevelSummaryPanelController.EDefeatReason.None);
				}
			}
			if (myQuestPanel != null)
			{
				CGC.i.uiController.ShowNotificationCircle(myQuestPanel.questTypeIcon.transform);
			}
			jobFinished();
		}

		public override void activate()
		{
			// Prototypes use the base activation; the quest UI is built only for instances.
			if (thisIsPrototype)
			{
				base.activate();
				return;
			}
			activated = true;
			CGC.i.StoryControler.activeQuests.RemoveAll((Quest x) => null == x);
			// A quest whose exact name is already active gets no second window, panel or list
			// entry.
			if (!CGC.i.StoryControler.activeQuests.Exists((Quest x) => name == x.name))
			{
				questDescriptor questDescriptor = descriptorOfThisObject as questDescriptor;
				if (questDescriptor != null && questDescriptor.NeedForVictory)
				{
					// This flag enables the victory check in finishQuest.
					CGC.i.StoryControler.haveToFinishCrutialQuestsToWin = true;
				}
				if (!(this is VictoryQuest))
				{
					if (GameFlowController.i.GameMechanicsParameters.gameMechanics.showQuestReceivedWindow)
					{
						CreateQuestReceivedWindow();
					}
					if (_showDescriptionPanel)
					{
						CreateQuestDescriptionPanel();
					}
					questObjects.RemoveAll((GameObject x) => null == x);
					_borderIndicators.RemoveAll((BorderIndicator x) => null == x);
					// Indicators are built only for precise descriptors that still have live quest
					// objects.
					if (descriptorOfThisObject != null && descriptorOfThisObject.isPrecise && questObjects.Count > 0)
					{
						SetupQuestIndicators();
					}
				}
				// Added after the UI is built, so an earlier duplicate check still sees the list
				// without this quest.
				CGC.i.StoryControler.activeQuests.Add(this);
				if (questAppearedSound)
				{
					CGC.i.AudioEffectSingleton.PlaySpeakerSound("NewQuest");
				}
			}
		}

		private void CreateQuestReceivedWindow()
		{
			var questReceivedWindow = UnityEngine.Object.Instantiate(GameFlowController.i.PrefabsManager.UI.questReceivedWindow, CGC.i.QuestsUIControler.receivedWindowParent);
			questReceivedWindow.Set(this);
			CGC.i.uiController.AddToNotificationQueue(questReceivedWindow.gameObject);
		}

		private void CreateQuestDescriptionPanel()
		{
			GameObject questPanelObject = UnityEngine.Object.Instantiate(GameFlowController.i.PrefabsManager.UI.questPanel, CGC.i.QuestsUIControler.questPanelParent);
			myQuestPanel = questPanelObject.GetComponent<QuestDescriptionPanel>();
			myQuestPanel.myQuest = this;
			CGC.i.uiController.ShowNotificationCircle(myQuestPanel.questTypeIcon.transform);
		}

		/// <summary>
		/// Expects myQuestPanel to exist when _showDescriptionPanel is set; activate creates it
		/// just before calling this.
		/// </summary>
		protected void SetupQuestIndicators()
		{
			if (_showDescriptionPanel)
			{
				Button panelButton = myQuestPanel.GetComponent<Button>();
				panelButton.enabled = true;
				myQuestPanel.SetCallbacks(OnMousClickTrigger, OnMouseEnterTrigger, OnMouseExitTrigger);
			}
			if (putMapPointer)
			{
				CreateMapPointers();
			}
			// Border indicators are also controlled by putMapPointer; putWorldPointer controls
			// only the world pointers.
			if (putMapPointer)
			{
				CreateBorderIndicators();
			}
			if (putWorldPointer)
			{
				CreateWorldPointers();
			}
		}

		private void CreateMapPointers()
		{
			mapPointers.Clear();
			// Also clears the border indicator list, which CreateBorderIndicators refills right
			// after.
			_borderIndicators.Clear();
			for (int i = 0; i < questObjects.Count; i++)
			{
				MapPointer mapPointer = questObjects[i].AddComponent<MapPointer>();
				mapPointer.isQuest = true;
				OnMapObject componentInChildren = questObjects[i].GetComponentInChildren<OnMapObject>();
				// The pointer follows a child OnMapObject when one exists, because
				// UpdateIndicators reads that object's Cult.
				mapPointer.Set((componentInChildren != null) ? componentInChildren.gameObject : questObjects[i].gameObject);
				mapPointers.Add(mapPointer);
			}
		}

		private void CreateBorderIndicators()
		{
			_borderIndicators.Clear();
			for (int i = 0; i < questObjects.Count; i++)
			{
				BorderIndicator[] borderIndicators = questObjects[i].GetComponentsInChildren<BorderIndicator>();
				if (borderIndicators != null)
				{
					// Hides the object's usual border indicators while the quest indicator is
					// shown; RemoveInstance turns them back on.
					foreach (BorderIndicator borderIndicator in borderIndicators)
					{
						((Behaviour)borderIndicator).enabled = false;
					}
				}
				QuestBorderIndicator questBorderIndicator = questObjects[i].AddComponent<QuestBorderIndicator>();
				_borderIndicators.Add(questBorderIndicator);
				questBorderIndicator.ShowIndicator(questObjects[i]);
			}
		}

		private void CreateWorldPointers()
		{
			worldPointers.Clear();
			for (int i = 0; i < questObjects.Count; i++)
			{
				// One pointer per quest object, each following that object's transform in world
				// space.
				GameObject worldPointerObject = UnityEngine.Object.Instantiate(GameFlowController.i.PrefabsManager.objectsToCreateIfNeeded.personObjectPrefabs.worldQuestPointer);
				worldPointerObject.GetComponent<UIWorldSpaceObjectFollow>().Initialize(questObjects[i].transform);
				worldPointerObject.GetComponent<QuestPointerWorld>().Init(questObjects[i], this);
				worldPointers.Add(worldPointerObject.GetComponent<QuestPointerWorld>());
			}
		}

		public virtual void OnMousClickTrigger()
		{
			questObjects.RemoveAll((GameObject x) => null == x);
			if (questObjects.Count > 0)
			{
				// Wraps first because the list may have shrunk. For example, index 2 with two
				// objects left becomes 0, and the next click uses 1.
				currentShowingObject %= questObjects.Count;
				CGC.i.PersonManager.GotoPersonPositionButDontChoose(questObjects[currentShowingObject].gameObject);
				currentShowingObject = (currentShowingObject + 1) % questObjects.Count;
			}
		}

		/// <summary>
		/// Highlights the map pointers of all live quest objects while the panel is hovered;
		/// OnMouseExitTrigger turns the highlight off.
		/// </summary>
		public void OnMouseEnterTrigger()
		{
			questObjects.RemoveAll((GameObject x) => null == x);
			for (int i = 0; i < questObjects.Count; i++)
			{
				if (questObjects[i].GetComponent<MapPointer>() != null)
				{
					questObjects[i].GetComponent<MapPointer>().Highlight(true);
				}
			}
		}

		public void OnMouseExitTrigger()
		{
			questObjects.RemoveAll((GameObject x) => null == x);
			for (int i = 0; i < questObjects.Count; i++)
			{
				if (questObjects[i].GetComponent<MapPointer>() != null)
				{
					questObjects[i].GetComponent<MapPointer>().Highlight(false);
				}
			}
		}

		public override void Save(ES3File writter)
		{
			// A plain Quest writes nothing; only subclasses save base state.
			if (GetType() != typeof(Quest))
			{
				base.Save(writter);
			}
		}

		public override void Load(ES3File reader)
		{
			if (!(GetType() == typeof(Quest)))
			{
				base.Load(reader);
				// An unfinished quest that was active is activated again, so its panel, pointers
				// and activeQuests entry are rebuilt. activated is cleared first so activate runs
				// in full.
				if (!questFinished && activated)
				{
					activated = false;
					activate();
				}
			}
		}

		private void OnDestroy()
		{
			// Runs every action returned by the placements' Register calls in Start.
			if (_onDeinitialize != null)
			{
				_onDeinitialize();
			}
		}

		internal void SetWorldPointerActive(bool active)
		{
			foreach (QuestPointerWorld worldPointer in worldPointers)
			{
				if (worldPointer != null)
				{
					worldPointer.gameObject.SetActive(active);
				}
			}
		}
	}
	/// <summary>
	/// Quest settings read here: DefeatOnFail by finishQuest on failure, NeedForVictory by activate
	/// and the victory check.
	/// </summary>
	public class questDescriptor : JobWithEndDescriptor
	{
		public bool DefeatOnFail;
		public bool NeedForVictory;
		public string NumberOfPoints;
	}
}
